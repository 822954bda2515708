/*
 * Draws a full-screen debug ad window with IMGUI while shown. Show and Stop switch drawing on and
 * off, and OnGUI renders each frame the text and remaining time that callers set.
 */
using UnityEngine;

namespace Solmevio.AdSystem.FakeService
{
    public class RenrenorFakeAdsUI : MonoBehaviour
    {
        public string AdText
        {
            get;
            set;
        }

        public float AdRemainingTime
        {
            get;
            set;
        }

        public RenrenorFakeAds FakeAdsProvider
        {
            get;
            set;
        }

        private bool m_bIsShowing;

        public void Show()
        {
            m_bIsShowing = true;
        }

        public void Stop()
        {
            m_bIsShowing = false;
        }

        public void OnGUI()
        {
            if (!m_bIsShowing)
            {
                return;
            }

            // Window id 1 differs from the banner's id 0, and the rect leaves a 50 px margin on
            // every side.
            GUILayout.Window(1, new Rect(50, 50, Screen.width - 100, Screen.height - 100), (int id) =>
            {
                GUILayout.BeginVertical();
                ShowAdText();
                GUILayout.Space(100);
                ShowCountDown();
                GUILayout.Space(100);
                ShowSkipAdButton();
                GUILayout.EndVertical();
            }, "Renrenor Fake Ad");
        }

        protected void ShowCountDown()
        {
            GUILayout.Label("Remaining Time");
            GUILayout.Space(10);
            GUILayout.Label(Mathf.Round(this.AdRemainingTime).ToString());
        }

        protected void ShowAdText()
        {
            GUILayout.Label(AdText);
        }

        protected void ShowSkipAdButton()
        {
            if (GUILayout.Button("Close Ad"))
            {
                // FakeAdsProvider must be assigned before the button is pressed; ForceCloseAd only
                // flags a close while that provider is initialized and playing an ad.
                FakeAdsProvider.ForceCloseAd();
            }
        }
    }
}
