/*
 * Test UI for the game center singleton. Every frame, a toggle shows whether the singleton reports
 * an authenticated player. The button methods log in, show achievements or log out through the
 * singleton, logging a message when no instance exists, and log the result strings that login and
 * logout return.
 */
using Solmevio.Patterns;
using Solmevio.Social.GameCenter;
using UnityEngine;
using UnityEngine.UI;

public class SocialGameCenterTest : MonoBehaviour
{
    [SerializeField]
    private Toggle m_pIsLoggedToggle = null;

    protected virtual void Update()
    {
        // The toggle is left unchanged when it is unassigned or the singleton has no instance.
        if(m_pIsLoggedToggle != null && SingletonComponent<RenrenorSocialGameCenter>.HasInstance())
        {
            m_pIsLoggedToggle.isOn = SingletonComponent<RenrenorSocialGameCenter>.GetInstance().IsAuthenticated();
        }
    }

    public void Login()
    {
        if(SingletonComponent<RenrenorSocialGameCenter>.HasInstance())
        {
            // The singleton reports the login outcome as a string, which the handler below logs.
            SingletonComponent<RenrenorSocialGameCenter>.GetInstance().LogIn(HandleLoginResult);
        }
        else
        {
            Debug.Log("RenrenorSocialGameCenter has no instance!");
        }
    }

    private void HandleLoginResult(string sResult)
    {
        Debug.Log("Result: " + sResult);
    }

    public void ShowAchievements()
    {
        if(SingletonComponent<RenrenorSocialGameCenter>.HasInstance())
        {
            SingletonComponent<RenrenorSocialGameCenter>.GetInstance().ShowAchievements();
        }
        else
        {
            Debug.Log("RenrenorSocialGameCenter has no instance!");
        }
    }

    public void Logout()
    {
        if(SingletonComponent<RenrenorSocialGameCenter>.HasInstance())
        {
            // The logout outcome is also reported as a string and logged.
            SingletonComponent<RenrenorSocialGameCenter>.GetInstance().LogOut(HandleLogoutResult);
        }
        else
        {
            Debug.Log("RenrenorSocialGameCenter has no instance!");
        }
    }

    private void HandleLogoutResult(string sResult)
    {
        Debug.Log("Result: " + sResult);
    }
}
