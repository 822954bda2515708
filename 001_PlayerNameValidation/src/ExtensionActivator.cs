/*
 * Each time the platform position raises OnCreated, decides whether this spot shows an elevator,
 * an extension, or neither. The elevator has priority: the extension may appear only when
 * FloorManager refuses the elevator. Showing either one clears IsEmpty and reports it to
 * FloorManager or PlatformExtension.
 */
using UnityEngine;

public class ExtensionActivator : MonoBehaviour
{
    public PlatformPosition platformPosition;
    public GameObject extension;
    public GameObject elevator;

    bool isEmpty = true;

    Transform _cachedTransform;

    public bool IsEmpty
    {
        get { return isEmpty; }
    }

    public Transform cachedTransform
    {
        get
        {
            if (!_cachedTransform)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    void Awake()
    {
        if (platformPosition != null)
        {
            // Unsubscribed in OnDestroy so the event does not keep calling a destroyed component.
            platformPosition.OnCreated += OnCreated;
        }
    }

    void OnDestroy()
    {
        if (platformPosition != null)
        {
            platformPosition.OnCreated -= OnCreated;
        }
    }

    public void OnCreated()
    {
        // Reset first so a reused platform reads as empty when neither piece is shown.
        isEmpty = true;
        bool showElevator = FloorManager.AllowedToShowElevator(this);
        bool showExtension = !showElevator && PlatformExtension.AllowedToShow();

        ElevatorVisible(showElevator);
        ExtensionVisible(showExtension);
    }

    public void ExtensionVisible(bool visible)
    {
        if (extension)
        {
            extension.SetActive(visible);
        }
        if (visible)
        {
            isEmpty = false;
            PlatformExtension.PlatformShown();
        }
    }

    public void ElevatorVisible(bool visible)
    {
        elevator.SetActive(visible);
        if (visible)
        {
            isEmpty = false;
            FloorManager.ElevatorShowed(this);
        }
    }
}
