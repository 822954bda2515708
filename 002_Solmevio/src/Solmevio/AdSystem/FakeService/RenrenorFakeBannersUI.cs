/*
 * Draws a debug banner strip with IMGUI while shown, placed by AdPlacement. The fake ad provider
 * sets the text and placement, Show starts drawing and Stop ends it.
 */
using Solmevio.AdSystem.Config;
using UnityEngine;

namespace Solmevio.AdSystem.FakeService
{
    public class RenrenorFakeBannersUI : MonoBehaviour
    {
        public string BannerText 
        {
            get;
            set;
        }

        public AdPlacement AdPlacement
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

            // x is the side margin and height the fixed strip height in pixels; bottom placements
            // sit at Screen.height - height so the strip touches the bottom edge.
            float x = 20;
            float height = 50;
            switch(AdPlacement)
            {
                // Top spans the width minus x on each side; on a 1080 px wide screen the strip
                // runs from 20 to 1060.
                case AdPlacement.Top:
                    {
                        // Every branch uses window id 0, but only one branch runs per OnGUI call,
                        // so a single window holds that id at a time.
                        GUILayout.Window(0, new Rect(x, 0, Screen.width - x * 2, height), (int id) =>
                        {
                            GUILayout.BeginVertical();
                            ShowBannerText();
                            GUILayout.EndVertical();
                        }, "Renrenor Fake Banner");
                    }
                    break;
                // Left placements start at 0 and are x * 3 narrower than the screen, leaving 60 px
                // free on the right; e.g. a 1080 px wide screen gives 0 to 1020.
                case AdPlacement.BottomLeft:
                    {
                        GUILayout.Window(0, new Rect(0,
                                                     Screen.height - height,
                                                     Screen.width - x * 3, height), (int id) =>
                        {
                            GUILayout.BeginVertical();
                            ShowBannerText();
                            GUILayout.EndVertical();
                        }, "Renrenor Fake Banner");
                    }
                    break;
                // Right placements start at x * 3 with the same width, so they end exactly at the
                // right edge: 60 + (1080 - 60) = 1080.
                case AdPlacement.BottomRight:
                    {
                        GUILayout.Window(0, new Rect(x * 3,
                                                     Screen.height - height,
                                                     Screen.width - x * 3, height), (int id) =>
                        {
                            GUILayout.BeginVertical();
                            ShowBannerText();
                            GUILayout.EndVertical();
                        }, "Renrenor Fake Banner");
                    }
                    break;
                case AdPlacement.TopLeft:
                    {
                        GUILayout.Window(0, new Rect(0,
                                                     0,
                                                     Screen.width - x * 3, height), (int id) =>
                        {
                            GUILayout.BeginVertical();
                            ShowBannerText();
                            GUILayout.EndVertical();
                        }, "Renrenor Fake Banner");
                    }                    
                    break;
                case AdPlacement.TopRight:
                    {
                        GUILayout.Window(0, new Rect(x * 3,
                                                     0,
                                                     Screen.width - x * 3, height), (int id) =>
                        {
                            GUILayout.BeginVertical();
                            ShowBannerText();
                            GUILayout.EndVertical();
                        }, "Renrenor Fake Banner");
                    }   
                    break;
                // Any other placement, Fullscreen included, gets a bottom strip centred with x
                // margins on both sides.
                default:
                    {
                        GUILayout.Window(0, new Rect(x,
                                                     Screen.height - height,
                                                     Screen.width - x * 2, height), (int id) =>
                        {
                            GUILayout.BeginVertical();
                            ShowBannerText();
                            GUILayout.EndVertical();
                        }, "Renrenor Fake Banner");
                    }
                    break;
            }            
        }

        /// <summary>
        /// Shared by every placement's window callback, so all variants show the same text.
        /// </summary>
        protected void ShowBannerText()
        {
            GUILayout.Label(BannerText);
        }
    }
}
