/*
 * One themed floor variant inside a platform. When it is enabled for a floor other than the
 * current one, it switches itself off. It also re-enables its interaction spawner and keeps its
 * references wired in the editor, so activation needs no lookups.
 */
using Solmevio.Editors;
using UnityEngine;

public class PlatformFloor : MonoBehaviour, IEditorSerializable
{
    public GameObject parent;
    public Platform.Floor floor;

    [SerializeField]
    public PlatformInteraction platformInteraction;
    [SerializeField]
    private PlatformPosition platformPosition;
    [SerializeField]
    private GameObject m_CachedGameObject;
	private MovementMotor playerMotor;

	void Awake()
	{
		playerMotor = GameManager.Player.MovementMotor;
	}
	
	void OnDestroy()
	{
    }

    void OnEnable()
    {
        // Enabling a non-current floor undoes itself at once, so only the floor matching
        // FloorManager.CurrentFloor stays visible.
        if (floor != FloorManager.CurrentFloor)
        {
			gameObject.SetActive(false);
		}
        if(platformInteraction)
        {
            platformInteraction.enabled = true;
        }
    }
    
    public void SerializeInEditor()
    {
        platformPosition = parent.GetComponent<PlatformPosition>();
        platformInteraction = GetComponent<PlatformInteraction>();
        m_CachedGameObject = gameObject;
    }

    public void SetFloorActive(bool bActive)
    {
        // Uses the reference stored by SerializeInEditor; without that step the reference is null.
        m_CachedGameObject.SetActive(bActive);
    }
}
