/*
 * Spawns and despawns the pickups, obstacles and friend obstacles of one platform floor. When the
 * parent PlatformPosition raises OnCreated, Spawn waits and then asks the name-keyed
 * PlatformInteractionConfigSelector for a weighted config. It sorts that config's pickups by x,
 * creates them through the PlatformObjectManager pool, and adds friend obstacles outside the
 * tutorial. Every created object goes into one list, which OnDisable and the Despawn coroutine use
 * to return objects still on this platform to the pool. Work is spread across frames by yielding
 * after every third object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Patterns;
using System;
using Solmevio;

public class PlatformInteraction : MonoBehaviour
{
    private static List<string> m_DebugTxts = new List<string>();

    public PlatformPosition platformPosition;
    public bool spawnImmediate = false;

    public bool m_IgnoreSpots = false;

    private List<PlatformInteractionObject> m_pPlatformInteractionObject;

    private PlatformInteractionConfigSelector m_pConfigSelector;

    void Awake()
    {
        if (platformPosition)
        {
            // Paired with the unsubscribe in OnDestroy, so a destroyed floor is no longer called
            // by its platform.
            platformPosition.OnCreated += OnCreated;
        }
        m_pPlatformInteractionObject = new List<PlatformInteractionObject>();
    }

    void OnDestroy()
    {
        if (platformPosition)
        {
            platformPosition.OnCreated -= OnCreated;
        }
    }

    void OnCreated()
    {
        // An inactive floor spawns nothing; StartCoroutine cannot run on an inactive object.
        if (gameObject.activeSelf)
        {
            StartCoroutine(Spawn());
        }
    }

    private bool firstEnabled = false;

    void OnDisable()
    {
        // Stops any spawn in progress first, so nothing is added to the list after it has been
        // cleared.
        StopAllCoroutines();
        foreach (var pObj in m_pPlatformInteractionObject)
        {
            // Objects whose CurrentPlatform now points elsewhere are not despawned, but they are
            // still dropped from the list.
            if (pObj && pObj.CurrentPlatform == platformPosition)
            {
                PlatformObjectManager.Despawn(pObj);
            }
        }
        m_pPlatformInteractionObject.Clear();
    }

    public IEnumerator Despawn()
    {
        int iCounter = 0;
        foreach (var go in m_pPlatformInteractionObject)
        {
            if (go && go.CurrentPlatform == platformPosition )
            {
                PlatformObjectManager.Despawn(go);
            }
            // The post-increment makes this yield after the 1st, 4th and 7th objects and so on,
            // for one frame each.
            if ((iCounter++) % 3 == 0)
            {
                yield return null;
            }
        }
        m_pPlatformInteractionObject.Clear();
    }

    IEnumerator Spawn()
    {
        // PlatformPosition.Created copies its m_IgnoreSpots into this field just before raising
        // OnCreated, so this check sees the current platform's setting.
        if (m_IgnoreSpots)
        {
            yield break;
        }

        // Waiting one frame means the platform has already set CurrentFloor, which Created does
        // after raising OnCreated, before the config is chosen.
        yield return null;

        float time = spawnImmediate ? 0f : 0.2f;

        yield return StartCoroutine(SpawnNormalObjects(time));

        if (!TutorialHelper.IsTutorialPlatform())
        {
            yield return StartCoroutine(SpawnNormalFriends());
        }
    }

    IEnumerator SpawnNormalObjects(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_pConfigSelector == null)
        {
            // Selectors are shared by every platform with the same name, so the no-repeat rule
            // spans all of those platforms.
            m_pConfigSelector = PlatformInteractionConfigSelector.GetSelector(platformPosition.PlatformName);
        }
		var pCurrentConfig = m_pConfigSelector.GetNext(platformPosition.CurrentFloor);
        if (pCurrentConfig == null)
        {
            yield break;
        }

        // Array.Sort works on the config's own array, ordering pickups by x; the new order stays
        // in the cached config.
        Array.Sort(pCurrentConfig.PickupDataList, (p1, p2) =>
        {
            Vector3 position1 = p1.PositionV3;
            Vector3 position2 = p2.PositionV3;
            if (position1.x == position2.x)
                return position1.x.CompareTo(position2.x);
            return position1.x.CompareTo(position2.x);
        });

		yield return null;

#region logs
		LogPickupData (pCurrentConfig);
#endregion
		 int iCounter = 0;
        PickupData[] pPickups = pCurrentConfig.PickupDataList;
		int iAnimIdx = 0;
		float fLastXPos = -999;
        for (int i = 0; i < pCurrentConfig.PickupDataList.Length; i++)
        {
            // PowerupRandom entries become either a chosen powerup or nothing, and they do not
            // count toward the frame yield.
            if (pPickups[i].ObjectType == "PowerupRandom")
            {
                SpawnPowerUp(pPickups[i]);
            }
            else
            {
				Vector3 vPos = pPickups[i].PositionV3;
				float fPositionX = vPos.x;
				// Pickups that share an x get the same index: x values 2, 2, 5 give indices 1, 1,
				// 2.
				if(vPos.x != fLastXPos) 
				{
					++iAnimIdx;
					fLastXPos = fPositionX;
				}
                Create(pPickups[i].ObjectType, pPickups[i], iAnimIdx);
                if ((iCounter++) % 3 == 0)
                {
                    yield return null;
                }
            }
        }
	
        // Only the coin found first when scanning back from the end gets SetCombo, and it receives
        // the whole list.
        for (int i = m_pPlatformInteractionObject.Count - 1; i > 0; i--)
        {
            if (m_pPlatformInteractionObject[i].IsCoin())
            {
                m_pPlatformInteractionObject[i].SetCombo(m_pPlatformInteractionObject);
                break;
            }
        }
    }

    IEnumerator SpawnNormalFriends()
    {
        yield return null;

        // Adds at most 10 friend obstacles, one per frame, and stops at the first null returned by
        // the controller.
        for (int iMax = 0; iMax < 10; iMax++)
        {
            PlatformInteractionObject pObj = PlatformManager.FriendDistanceController.CreateFriendObstacle(platformPosition);

            if (pObj)
            {
                pObj.OnCreate(platformPosition, null, null, -1);
                AddInteractionObj(pObj);
            }
            else
            {
                yield break;
            }

            yield return null;
        }
    }

    void SpawnPowerUp(PickupData pData)
    {
        Vector3 pCurrectPos = pData.PositionV3 + cachedTransform.position;
        string sPowerupName = null;

        // BikerShield is checked first; the general powerup is considered only when BikerShield is
        // not spawned.
        if (GameManager.Player.PowerUpsController.ShouldSpawnBikeShield(pCurrectPos))
        {
            sPowerupName = "Powerup" + PowerUpName.BikerShield;
        }
        else if (GameManager.Player.PowerUpsController.ShouldSpawnPowerup(pCurrectPos))
        {
            sPowerupName = GameManager.Player.PowerUpsController.GetSpawnPowerupName(pCurrectPos);
        }

		if (sPowerupName != null)
		{
			Create(sPowerupName, pData, -1);
		}
    }

    public PlatformInteractionObject Create(string sName, PickupData pData, int iIdx)
    {
        // Pickup positions are offsets from this object. For example, (3, 1, 0) on a platform at
        // (100, 0, 0) spawns at (103, 1, 0).
        Vector3 pos = pData.PositionV3 + cachedTransform.position;
        var go = PlatformObjectManager.Spawn(sName, pos, null);
        if (go == null)
        {
            return null;
        }
		PlatformInteractionObject iObj = go;
        // The shared list is handed to the object together with the animation index; powerups pass
        // -1 as the index.
        iObj.OnCreate(platformPosition, pData,m_pPlatformInteractionObject,iIdx);
        AddInteractionObj(iObj);
        return iObj;
    }

    public void AddInteractionObj(PlatformInteractionObject pObj)
    {
        m_pPlatformInteractionObject.Add(pObj);
    }

    void LogPickupData(ConfigData pCurrentConfig)
	{
	}

    protected Transform _cachedTransform;
    public Transform cachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

	public static void Dump(string sTag, string sMsg, bool append = true, bool ResetFirstLog = true)
	{
	}
}
