/*
 * Keeps a backdrop under the camera horizontally and scrolls its material by how far the camera
 * moved since the last frame. It also swaps the texture to the one set for the current floor. That
 * swap runs at start, on game init, on game mode change, and when the transition platform's center
 * trigger is entered. The event hooks added in Start are removed in OnDestroy.
 */
#region

using System;

#endregion

public class Background : UnityEngine.MonoBehaviour
{
    #region Variables
    public UnityEngine.Transform playerCamera;
    public float offsetSpeed;
    /// <summary>
    /// Searched in order by ChangeBG: the first entry whose floor equals the current floor wins, so
    /// later duplicates for that floor are never used.
    /// </summary>
    public BackgroundByMod[] m_BackgroundByMod;

    UnityEngine.Vector3 lastCameraPosition;
    MaterialOffset materialOffset;
    UnityEngine.Transform _cachedTransform;
    #endregion

    #region Enums

    [Serializable]
    public struct BackgroundByMod
    {
        public UnityEngine.Texture2D m_Texture;
        public Platform.Floor m_FloorMod;

        /// <summary>
        /// Gives a floor-and-texture label, or "None" while no texture is assigned.
        /// </summary>
        public string Name
        {
            get
            {
                if (m_Texture != null)
                {
                    return m_FloorMod.ToString() + "_" + m_Texture.ToString();
                }

                return "None";
            }
        }
    }
    #endregion

    #region Properties
    UnityEngine.Transform cachedTransform
    {
        get
        {
            // Uses Unity's object truthiness, so the transform is fetched again if the cached one
            // was destroyed.
            if (!_cachedTransform)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }
    #endregion

    #region Events
    void Start()
    {
        // Seeding from the camera makes the first Update's delta the movement since Start rather
        // than since the origin.
        lastCameraPosition = playerCamera.position;
        materialOffset = GetComponent<MaterialOffset>();
        TransitionPlatformPosition.OnCenterTriggerEnter += OnCenterTriggerEnter;
        GameCycle.OnGameModeChanged += OnGameModeChanged;
        GameCycle.OnGameInit += GameCycle_OnGameInit;
        // Must come after materialOffset is fetched, because ChangeBG writes into its material.
        ChangeBG();
    }

    private void GameCycle_OnGameInit(GameMode obj)
    {
        ChangeBG();
    }

    void OnDestroy()
    {
        TransitionPlatformPosition.OnCenterTriggerEnter -= OnCenterTriggerEnter;
        GameCycle.OnGameModeChanged -= OnGameModeChanged;
        GameCycle.OnGameInit -= GameCycle_OnGameInit;
    }

    void Update()
    {
        UnityEngine.Vector3 thisPos = cachedTransform.position;
        thisPos.x = playerCamera.position.x;
        cachedTransform.position = thisPos;

        UnityEngine.Vector3 cameraPosition = playerCamera.position;
        // Example: camera x goes from 10 to 10.5 with offsetSpeed 2, so speed becomes 1; moving
        // left gives a negative speed, and a still camera gives 0.
        float offset = cameraPosition.x - lastCameraPosition.x;
        lastCameraPosition = cameraPosition;

        materialOffset.speed = offset * offsetSpeed;
    }
    #endregion

    #region Private
    /// <summary>
    /// If no entry matches the current floor, the existing texture stays in place.
    /// </summary>
    void ChangeBG()
    {
        if (m_BackgroundByMod != null && m_BackgroundByMod.Length > 0)
        {
            foreach (BackgroundByMod pBG in m_BackgroundByMod)
            {
                if (pBG.m_FloorMod == FloorManager.CurrentFloor)
                {
                    materialOffset.material.mainTexture = pBG.m_Texture;
                    break;
                }
            }
        }
    }
    void OnCenterTriggerEnter()
    {
        ChangeBG();
    }

    void OnGameModeChanged(GameMode eMode)
    {
        ChangeBG();
    }
    #endregion
}
