/*
 * Shows a start or a results panel when the floor transition reaches its UI stage, and hides both
 * when it finishes. It subscribes to the static transition event in Start and unsubscribes in
 * OnDestroy.
 */
using Solmevio.Patterns;
using UnityEngine;

public class UITransitionManager : MonoBehaviour
{
    public GameObject m_UIStartRoot;
    public GameObject m_UIFinishRoot;
    public UILabel m_LabelResults;

    void Start()
    {
        FloorTransition.OnStateChanged += OnTransitionStateChanged;
    }

    void OnDestroy()
    {
        // Without this, the static event would keep calling into this destroyed object.
        FloorTransition.OnStateChanged -= OnTransitionStateChanged;
    }

    void OnTransitionStateChanged(FloorTransition.TransitionState eState)
    {
        if (eState == FloorTransition.TransitionState.ShowingUI)
        {
            // Floors that are not a theme open the start panel; theme floors open the finish panel
            // with rewards.
            if (!PlatformThemeManager.Instance.IsTheme(FloorManager.CurrentFloor))
            {
                m_UIStartRoot.SetActive(true);
            }
            else
            {
                m_UIFinishRoot.SetActive(true);
                GameModeJudge.ModeReward reward = GameManager.LastSpecialGameJudge.GetReward();
                // With 3 medals and 1 dash, this shows "Rewards:", "Medal: 3" and "Dash: 1" on
                // three lines.
                m_LabelResults.text = "Rewards:" + "\n" + "Medal: " + reward.MedalEarn + "\n" + "Dash: " + reward.IncreaseDash;
            }
        }
        else if (eState == FloorTransition.TransitionState.Finished)
        {
            m_UIStartRoot.SetActive(false);
            m_UIFinishRoot.SetActive(false);
        }
    }
}
