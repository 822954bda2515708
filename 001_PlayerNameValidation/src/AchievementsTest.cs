/*
 * Test screen that keeps three counters (sheep counted, quiz questions made, heroes bought),
 * restores them from PlayerPrefs and reports each change to the game center and the trigger
 * system. Initialize must run first: it logs in to the game center singleton if one exists, loads
 * the "Achievements" text asset into the achievements manager and reads the stored counters. Each
 * counter button raises its counter by one, stores it, refreshes the labels, pushes the new value
 * as a leaderboard score and fires a named trigger event with that value. Achievements listening
 * on those event names turn the value into progress. The two story buttons fire events that carry
 * no value.
 */
using Solmevio.Patterns;
using Solmevio.Social.GameCenter;
using Solmevio.Trigger;

using UnityEngine;
using UnityEngine.UI;

public class AchievementsTest : MonoBehaviour
{
    [SerializeField]
    private RenrenorAchievementsManager m_pRenrenorAchievementsManager;
    [SerializeField]
    private Text m_pCountSheepsText;
    [SerializeField]
    private Text m_pQuestionsMadeText;
    [SerializeField]
    private Text m_pHeroesBoughtText;

    /// <summary>
    /// Counters start at zero and stay there until Initialize copies in the stored values.
    /// </summary>
    private int m_iSheepsCounted;
    private int m_iQuestionsMade;
    private int m_iHeroesBought;

    /// <summary>
    /// Shows whatever the counters hold when the component is enabled, so they read zero if
    /// Initialize has not run yet.
    /// </summary>
    protected virtual void OnEnable()
    {
        UpdateTexts();
    }

    public void Initialize()
    {
        if(SingletonComponent<RenrenorSocialGameCenter>.HasInstance())
        {
            SingletonComponent<RenrenorSocialGameCenter>.GetInstance().LogIn(null);
        }
        else
        {
            Debug.Log("RenrenorSocialGameCenter has no instance!");
        }

        string sAchievementsJson = Resources.Load<TextAsset>("Achievements").text;
        m_pRenrenorAchievementsManager.Initialize(sAchievementsJson);

        // A key is read only if it exists, so a missing key keeps the counter's current value.
        if(PlayerPrefs.HasKey("NumSheeps"))
        {
            m_iSheepsCounted = PlayerPrefs.GetInt("NumSheeps");
        }

        if(PlayerPrefs.HasKey("QuestionsMade"))
        {
            m_iQuestionsMade = PlayerPrefs.GetInt("QuestionsMade");
        }

        if(PlayerPrefs.HasKey("HeroesBought"))
        {
            m_iHeroesBought = PlayerPrefs.GetInt("HeroesBought");
        }

        UpdateTexts();
    }

    public void ShowAchievements()
    {
        if(SingletonComponent<RenrenorSocialGameCenter>.HasInstance())
        {
            SingletonComponent<RenrenorSocialGameCenter>.GetInstance().ShowAchievements();
        }
    }

    /// <summary>
    /// No value is attached, so only an achievement with no parameter, or one that matches on
    /// strings, reacts to this event.
    /// </summary>
    public void OnSavePresidentPressed()
    {
        RenrenorTriggerManager.TriggerEvent("SaveThePresident");
    }

    public void OnBabelFishPressed()
    {
        RenrenorTriggerManager.TriggerEvent("CompleteBabelFish");
    }

    public void OnBuyHeroPressed()
    {
        // The counter is raised and stored before the score push, so the pushed score and the
        // saved value match: 3 becomes 4, and 4 is both saved and sent.
        m_iHeroesBought++;
        PlayerPrefs.SetInt("HeroesBought", m_iHeroesBought);

        UpdateTexts();

        SingletonComponent<RenrenorSocialGameCenter>.GetInstance().PushScore("YOUR_HEROES_BOUGHT_LEADERBOARD_ID", m_iHeroesBought);
        RenrenorTriggerManager.TriggerEvent("HeroBought", m_iHeroesBought);
    }

    public void OnCountSheepPressed()
    {
        m_iSheepsCounted++;
        PlayerPrefs.SetInt("NumSheeps", m_iSheepsCounted);

        UpdateTexts();

        SingletonComponent<RenrenorSocialGameCenter>.GetInstance().PushScore("YOUR_SHEEPS_COUNTED_LEADERBOARD_ID", m_iSheepsCounted);
        RenrenorTriggerManager.TriggerEvent("SheepCounted", m_iSheepsCounted);
    }

    public void OnQuizQuestionPressed()
    {
        m_iQuestionsMade++;
        PlayerPrefs.SetInt("QuestionsMade", m_iQuestionsMade);

        UpdateTexts();

        SingletonComponent<RenrenorSocialGameCenter>.GetInstance().PushScore("YOUR_QUESTIONS_MADE_LEADERBOARD_ID", m_iQuestionsMade);
        RenrenorTriggerManager.TriggerEvent("MadeQuestion", m_iQuestionsMade);
    }

    private void UpdateTexts()
    {
        m_pCountSheepsText.text = "Sheeps Counted: " + m_iSheepsCounted.ToString();
        m_pHeroesBoughtText.text = "Heroes Bought: " + m_iHeroesBought.ToString();
        m_pQuestionsMadeText.text = "Questions Made: " + m_iQuestionsMade.ToString();

        // Flushes PlayerPrefs to disk, which persists the SetInt done by each button handler
        // before it calls this.
        PlayerPrefs.Save();
    }
}
