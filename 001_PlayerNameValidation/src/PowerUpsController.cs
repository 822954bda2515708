/*
 * Runs the in-run powerups. It maps names to PowerUpBehaviour components through an inspector
 * array and activates them through the powerup data manager, which checks consumption and looks up
 * item levels. It raises start and finish events around each activation. It decides distance-based
 * spawning from a random cooldown taken from the spawn selector's current rule, and applies a
 * separate bike shield rule driven by item level values. On game init it picks the spawn rule from
 * player segment tags and applies unlocked permanent powerups. It may open a powerup shop after a
 * short delay before the gameplay HUD.
 */
#region

using System;
using System.Collections.Generic;
using Solmevio.Patterns;
using Solmevio.PlayerSegmentSystem;
using Solmevio.Trigger;
using Solmevio.Utils;
using UnityEngine;

#endregion

public class PowerUpsController : MonoBehaviour
{
    #region Variables

    public bool m_LoadLocalFile;
    public bool m_DrawPowers;
    public bool m_DrawPowersShop;
    public bool m_DebugDrawDash;
    public PowerupReference[] m_PowerupGOReference;

    private Dictionary<PowerUpName, GameObject> Powers;
    /// <summary>
    /// Distance at which the current spawn cooldown started; ShouldSpawnPowerup measures from here
    /// against m_fNextSpawnDistance.
    /// </summary>
    private float m_fLastSpawnPowerupDistance;
    private float m_fNextSpawnDistance;
    private SpawnSelector m_pSpawnSelector;

    /// <summary>
    /// Set by ShowPowerupShop; OnFinishPowerup reads it to skip the automatic bike shield after a
    /// shop shown during a transition.
    /// </summary>
    private bool m_bShowingInTransition;
    #endregion

    public event Action<PowerupReference> OnStartPowerup;
    public event Action<PowerupReference> OnFinishUsePowerup;

    #region Properies

    public SpawnSelector MySpawnSelector
    {
        get
        {
            if (m_pSpawnSelector == null)
            {
                // Fetched lazily from balance data, so the selector is a shared object: rule
                // changes made by InitializeSpawnSelector affect it for everyone holding it.
                m_pSpawnSelector = SingletonClass<BalanceDataManager>.Instance.BalanceData.PowerupSpawnSelector;
            }
            return m_pSpawnSelector;
        }
    }
    #endregion

    #region Events
    private void Awake()
        {
            GameCycle.OnGameInit += OnGameInit;
            GameCycle.OnGameQuit += GameCycle_OnGameOver;
            GameCycle.OnGameReset += GameCycle_OnGameOver;
            FloorTransition.OnStateChanged += FloorTransition_OnStateChanged;
            TransitionPlatformPosition.OnInitTriggerEnter += OnInitTransitionTriggerEnter;

            SingletonClass<PowerupDataManager>.Instance.RegisterInitializeCallback(OnPowerupDataManagerInitialize);
        }

    private void OnDestroy()
        {
            GameCycle.OnGameInit -= OnGameInit;
            GameCycle.OnGameQuit -= GameCycle_OnGameOver;
            GameCycle.OnGameReset -= GameCycle_OnGameOver;
            FloorTransition.OnStateChanged -= FloorTransition_OnStateChanged;
            TransitionPlatformPosition.OnInitTriggerEnter -= OnInitTransitionTriggerEnter;
        }

    /// <summary>
    /// Shared by quit and reset. Only powerups that are currently enabled are checked, and only
    /// those in the Consumable or NONE category are deactivated. Others, such as permanent ones,
    /// stay active.
    /// </summary>
    private void GameCycle_OnGameOver()
        {
            foreach (PowerupReference powerup in m_PowerupGOReference)
            {
                if (powerup.m_PowerupGameObject.IsEnabled)
                {
                    PowerupData.PowerupXmlReader.Item pItemData =
                        SingletonClass<PowerupDataManager>.Instance.GetPowerupByName(powerup.m_PowerUpName).pItemData;
                    if (pItemData.Category == PowerupData.Category.Consumable ||
                        pItemData.Category == PowerupData.Category.NONE)
                    {
                        powerup.m_PowerupGameObject.Deactivate();
                    }
                }
            }
        }
    #endregion

    #region Public
    public void OnPowerupDataManagerInitialize()
        {
        }

    private void OnInitTransitionTriggerEnter()
        {
            // Players tagged NewbiePlayer get no shop at transitions; everyone else gets it with
            // the transition flag set.
            if (!PlayerSegmentSystem.HasTag("NewbiePlayer"))
                ShowPowerupShop(true);
        }

    private void OnGameInit(GameMode gameMode)
        {
            // Must run before DefineNextSpawnPowerupDistance, because the cooldown range is read
            // from the rule chosen here; the distance baseline restarts at 0.
            InitializeSpawnSelector();

            DefineNextSpawnPowerupDistance(0);

            List<PowerupDataManager.PowerupItem> equippedPowerups =
                SingletonClass<PowerupDataManager>.GetInstance().GetPowerupsByCategory(PowerupData.Category.Permanent);
            foreach (PowerupDataManager.PowerupItem equippedPowerup in equippedPowerups)
                if (equippedPowerup.pItemData.Enabled && equippedPowerup.pItemSave.Unlocked)
                {
                    UsePowerup(equippedPowerup.PowerUpName);
                }

            // With the GameplayTutorial tag, or with the NewbiePlayer tag, the HUD opens at once.
            // Otherwise the shop check runs after 0.2 s, and the HUD is opened later by the shop
            // close or by tutorial completion.
            bool wait = false;
            if (PlayerSegmentSystem.HasTag("GameplayTutorial"))
            {
            }
            else if (!PlayerSegmentSystem.HasTag("NewbiePlayer"))
            {
                Scheduler.Execute(CheckFirstShowPowerupShop, 0.2f);
                wait = true;
            }

            if (!wait)
            {
                UIWindowManager.OpenWindow<GameplayHUDWindow>();
            }
        }

    private void FloorTransition_OnStateChanged(FloorTransition.TransitionState obj)
        {
            // Only a finished transition in normal mode with a recorded special game judge grants
            // a SuperStart, using that reward's IncreaseDash as value and 0 as time.
            if (obj == FloorTransition.TransitionState.Finished && GameCycle.IsNormalMode)
            {
                if (GameManager.LastSpecialGameJudge != null)
                {
                    int increase = GameManager.LastSpecialGameJudge.GetReward().IncreaseDash;
                    GetPowerup(PowerUpName.SuperStart).Activate(increase, 0f);
                }
            }
        }

    public void OnPowerupCollected(PowerUpName pPowerupName)
        {
            // Collected powerups take the same consume path as bought ones; the trigger event
            // fires even when the consume check fails.
            UsePowerup(pPowerupName);
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupAcquired, pPowerupName);
        }

    private void OnFinishPowerup(PowerUpBehaviour pPowerup)
        {
            if (OnFinishUsePowerup != null)
            {
                OnFinishUsePowerup(GetPowerupReference(pPowerup.powerUpName));
            }

            // A SuperStart ending with the bike shield unlocked, and no shop shown in the
            // transition, chains into BikerShield after 0.5 s.
            if (!m_bShowingInTransition && pPowerup.powerUpName == PowerUpName.SuperStart &&
                SingletonClass<PowerupDataManager>.Instance.GetPowerupByName(PowerUpName.BikerShield).Unlocked)
            {
                // Invoke finds the method by name, so renaming ForceUseBike breaks this chain
                // without a compile error.
                Invoke("ForceUseBike", 0.5f);
            }
        }

    void ForceUseBike()
        {
            UsePowerup(PowerUpName.BikerShield);
        }

    public void UsePowerup(PowerUpName ePowerName)
        {
            PowerupDataManager.PowerupItem pPowerup = SingletonClass<PowerupDataManager>.GetInstance().GetPowerupByName(ePowerName);
            // When CanConsume fails, nothing is consumed and only an error is logged. When the
            // name has no reference, nothing happens and nothing is logged.
            if (pPowerup.CanConsume())
            {
                PowerupReference pPowerupReference = GetPowerupReference(ePowerName);
                if (pPowerupReference != null)
                {
                    //usa!
                    PowerupData.PowerupXmlReader.ItemLevel pItemLevel = pPowerup.GetItemLevel();
                    // Checked before Consume so the quantity is not spent when no level data
                    // exists.
                    if (pItemLevel == null)
                    {
                        Debug.LogError("Didnt fint level for " + pPowerup.PowerUpName);
                        return;
                    }

                    pPowerup.Consume();

                    // Level ObsValue and ObsTime become the activation value and time, and
                    // OnFinishPowerup is passed in so the finish event and bike shield chaining
                    // run when it ends.
                    pPowerupReference.m_PowerupGameObject.Activate(pItemLevel.ObsValue, pItemLevel.ObsTime, OnFinishPowerup);

                    if (OnStartPowerup != null)
                    {
                        OnStartPowerup(pPowerupReference);
                    }
                }
            }
            else
                Debug.LogError("Can't consume!");
        }

    /// <summary>
    /// Skips the consume check and quantity and activates straight from the given multiplier and
    /// duration. The start event still fires, but only when a behaviour exists for the name.
    /// </summary>
    public void UseCheatedPowerup(PowerUpName ePowerName, float multiplier = 0f, float duration = 0f)
        {
            PowerupData.PowerupXmlReader.ItemLevel pItemLevel = SingletonClass<PowerupDataManager>.GetInstance().GetCurrentItemLevel(ePowerName);
            PowerUpBehaviour pPowerup = GetPowerup(ePowerName);

            if (pPowerup)
            {
                pPowerup.Activate(multiplier, duration);

                if (OnStartPowerup != null)
                {
                    OnStartPowerup(GetPowerupReference(ePowerName));
                }
            }
        }

    public PowerUpBehaviour GetPowerup(PowerUpName ePowerName)
        {
            // Linear search returning the first match; with duplicate names the later entries are
            // unreachable, and an unknown name gives null.
            for (int i = 0; i < m_PowerupGOReference.Length; i++)
            {
                if (m_PowerupGOReference[i].m_PowerUpName == ePowerName)
                {
                    return m_PowerupGOReference[i].m_PowerupGameObject;
                }
            }

            return null;
        }

    public PowerupReference GetPowerupReference(PowerUpName ePowerName)
        {
            for (int i = 0; i < m_PowerupGOReference.Length; i++)
            {
                if (m_PowerupGOReference[i].m_PowerUpName == ePowerName)
                {
                    return m_PowerupGOReference[i];
                }
            }

            return null;
        }

    private void InitializeSpawnSelector()
        {
            var tags = SingletonClass<PlayerSegmentSystem>.Instance.GetTags();
            // Each tag that names a rule switches the selector to it, so when several tags match,
            // the last in tag order wins.
            foreach (var tag in tags)
            {
                if (MySpawnSelector.HasRuleWithName(tag))
                {
                    MySpawnSelector.ChangeRuleName(tag);
                    Debug.Log("Platform Rule Changed!! Rule Name[" + tag + "]");
                }
            }
        }

    public bool ShouldSpawnPowerup(Vector3 vPosition)
        {
            float fDistanceNow = GameManager.GameJudge.DistanceFrom(vPosition);
            // Abs makes direction irrelevant. Example: baseline 100, now 130, cooldown 25: 30 >
            // 25, so it spawns unless SuperStart is active.
            float fDistanceSpawn = Mathf.Abs(m_fLastSpawnPowerupDistance - fDistanceNow);

            if (fDistanceSpawn > m_fNextSpawnDistance)
            {
                return !GetPowerup(PowerUpName.SuperStart).isActiveAndEnabled;
            }
            return false;
        }

    public string GetSpawnPowerupName(Vector3 vPosition)
        {
            int levelIndex = LevelManager.Instance.CurrentLevelIdx;
            // Fetching the name also restarts the cooldown from the current distance, so this is
            // meant to follow a true ShouldSpawnPowerup.
            string sNext = MySpawnSelector.GetNext(levelIndex);

            float fDistanceNow = GameManager.GameJudge.DistanceFrom(vPosition);
            DefineNextSpawnPowerupDistance(fDistanceNow);

            return sNext;
        }

    public bool ShouldSpawnBikeShield(Vector3 vPosition)
        {
            PowerupDataManager.PowerupItem pConsumable = SingletonClass<PowerupDataManager>.Instance.GetPowerupByName(PowerUpName.BikerShield);
            if (pConsumable.Unlocked)
            {
                float fDistanceNow = GameManager.GameJudge.DistanceFrom(vPosition);

                PowerUpBehaviour item = GetPowerup(PowerUpName.BikerShield);

                if (item == null || item.IsEnabled || pConsumable.GetItemLevel() == null || GetPowerup(PowerUpName.SuperStart).IsEnabled)
                    return false;

                // The level's ObsTime is the minimum distance between shows and ObsValue the
                // maximum shows per run. Example: last show 200, ObsTime 150, now 360 passes (360
                // > 350); ShowAmountInRun 1 below ObsValue 2 passes too, so the show is recorded
                // at 360 and the count becomes 2.
                bool pBE = fDistanceNow > item.LastShowDistance + pConsumable.GetItemLevel().ObsTime &&
                           item.ShowAmountInRun < pConsumable.GetItemLevel().ObsValue;
                if (pBE)
                    OnWillCreatePowerup(item, fDistanceNow);

                return pBE;
            }
            return false;
        }

    public void OnWillCreatePowerup(PowerUpBehaviour pPower, float fDistanceNow)
        {
            pPower.LastShowDistance = fDistanceNow;
            pPower.ShowAmountInRun++;
        }

    public void DefineNextSpawnPowerupDistance(float fLastDistance)
        {
            // Unity's float Random.Range picks a cooldown between the current rule's min and max.
            m_fNextSpawnDistance = UnityEngine.Random.Range(MySpawnSelector.CurrentSelectorRule.MinDistanceCooldown, MySpawnSelector.CurrentSelectorRule.MaxDistanceCooldown);
            m_fLastSpawnPowerupDistance = fLastDistance;
        }
    #endregion

    #region Shop
    protected void CheckFirstShowPowerupShop()
        {
            // While a tutorial runs, the shop is skipped and the HUD opens on the tutorial
            // completion trigger instead.
            if (Tutorial.IsRunning())
            {
                RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnTutorialCompleted,
                    (obj =>
                    {
                        UIWindowManager.OpenWindow<GameplayHUDWindow>();
                    }), 1);
            }
            else
            {
                ShowPowerupShop(false);
            }
        }

    private void ShowPowerupShop(bool bShowingInTransition)
        {
            m_bShowingInTransition = bShowingInTransition;

            //Pegando as PÃ²werups disponÃ­veis
            PowerupDataManager.PowerupItem[] pPowerups = SingletonClass<PowerupDataManager>.GetInstance().GetGameplayPowerups();
            List<PowerupDataManager.PowerupItem> pavailablePowers = new List<PowerupDataManager.PowerupItem>();

            for (int i = 0; i < pPowerups.Length; i++)
            {
                PowerupDataManager.PowerupItem item = pPowerups[i];
                PowerUpBehaviour pPower = null;
                // The consumable bike shield is checked against the BikerShield behaviour. Outside
                // transitions it is offered only while the bike shield is still locked.
                if (item.PowerUpName == PowerUpName.ConsumableBikerShield)
                {
                    if (!bShowingInTransition && !CanShowBikerInStartup())
                        continue;

                    pPower = GetPowerup(PowerUpName.BikerShield);
                }
                else
                {
                    pPower = GetPowerup(item.PowerUpName);
                }

                // Only powerups whose behaviour is not already running are offered.
                if (!pPower.isActiveAndEnabled)
                {
                    pavailablePowers.Add(item);
                }
            }

            //Mostra menu para escolher
            GameUtility.OpenSelectPowerup(pavailablePowers.ToArray(), OnShopPowerupClose);
        }

    public bool CanShowBikerInStartup()
        {
            // True while BikerShield is still locked.
            return !SingletonClass<PowerupDataManager>.Instance.GetPowerupByName(PowerUpName.BikerShield).Unlocked;
        }

    private void OnShopPowerupClose(PowerupDataManager.PowerupItem pPowerItem)
        {
            // Null means nothing was chosen. The HUD opens either way, which ends the wait started
            // in OnGameInit.
            if (pPowerItem != null)
            {
                UsePowerup(pPowerItem.PowerUpName);
            }

            UIWindowManager.OpenWindow<GameplayHUDWindow>();
        }
    #endregion

    #region Editor
    /// <summary>
    /// Editor menu action that replaces the whole array with one entry per child PowerUpBehaviour,
    /// inactive ones included, in hierarchy order.
    /// </summary>
    [ContextMenu("Renrenor CollectGOReferences")]
    public void CollectGOReferences()
        {
            List<PowerupReference> pTempList = new List<PowerupReference>();
            PowerUpBehaviour[] pAvailablePowers = GetComponentsInChildren<PowerUpBehaviour>(true);
            foreach (var pPowerup in pAvailablePowers)
            {
                PowerupReference pRef = new PowerupReference();
                pRef.m_PowerUpName = pPowerup.powerUpName;
                pRef.m_PowerupGameObject = pPowerup;
                pTempList.Add(pRef);
            }

            m_PowerupGOReference = pTempList.ToArray();
        }
    #endregion

    #region Sub Classes
    /// <summary>
    /// Serializable so the name-to-behaviour pairs can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class PowerupReference
    {
        public PowerUpName m_PowerUpName;
        public PowerUpBehaviour m_PowerupGameObject;
    }
    #endregion
}
