/*
 * A powerup that revives the player. Activate revives a dead player and listens for the animator
 * entering the Revive state so the effect plays then. It waits on the revive before deactivating.
 * ShowPowerupOption is the offer made when the player dies: tutorial checks come first. Then it
 * offers either the stored SecondChance item or one priced option per item level for an attempt
 * index that grows each time. Declining or a non-SecondChance choice ends the game.
 */
#region

using System;
using System.Collections;
using Solmevio.Patterns;
using Solmevio.Trigger;

#endregion

public class SecondChance : PowerUpBehaviour
{
    PlayerAnimation m_pPlayerAnimation;
    /// <summary>
    /// Counts offers in the current run; reset to -1 on game init so the first offer uses level
    /// index 0, the second 1, and so on.
    /// </summary>
    public int m_LastLevelIndex = -1;
    /// <summary>
    /// Set only by the Revive state event. Any PlayFx call while it is false does nothing.
    /// </summary>
    bool m_bPlayFxAsked = false;

    public PlayerAnimation CachedPlayerAnimation
    {
        get
        {
            if (m_pPlayerAnimation == null)
            {
                m_pPlayerAnimation = GameManager.Player.PlayerAnimation;
            }

            return m_pPlayerAnimation;
        }
    }

    protected override void OnGameInit(GameMode gameMode)
    {
        base.OnGameInit(gameMode);
        m_LastLevelIndex = -1;
    }
    public override void Activate(float fValue, float fTime, Action<PowerUpBehaviour> pOnFinishEvt = null)
    {
        base.Activate(fValue, fTime, pOnFinishEvt);

        if (GameManager.Player.Health.Dead)
        {
            GameManager.Player.Health.RevivePlayer();
        }

        // ReviveWait calls RevivePlayer again and deactivates once that yielded value completes.
        StartCoroutine(ReviveWait());
	}

    protected override void PlayFx()
    {
        if (m_bPlayFxAsked)
        {
            base.PlayFx();
        }
        // Cleared after every call, so one Revive event yields at most one effect play.
        m_bPlayFxAsked = false;
    }
    private IEnumerator ReviveWait()
    {
        // Subscribed before reviving so the Revive state event is not missed.
        RunnerPlayerAnimatorBehaviour.OnStateMachineMoveEvt += RunnerPlayerAnimatorBehaviour_OnStateMachineMoveEvt;
        yield return GameManager.Player.Health.RevivePlayer();
        Deactivate();
    }

    private void RunnerPlayerAnimatorBehaviour_OnStateMachineMoveEvt(int obj)
    {
        if (obj == UnityEngine.Animator.StringToHash("Revive"))
        {
            m_bPlayFxAsked = true;
            PlayFx();
            // Unsubscribes after the first match, so each activation listens for exactly one
            // Revive state.
            RunnerPlayerAnimatorBehaviour.OnStateMachineMoveEvt -= RunnerPlayerAnimatorBehaviour_OnStateMachineMoveEvt;
        }
    }

    #region Power Selection UI
    public void ShowPowerupOption(int iLives)
    {
        // Without the gameplay HUD open the offer is skipped and the attempt counter does not
        // advance.
        if (!UIWindowManager.IsOpen<GameplayHUDWindow>())
        {
            return;
        }

        m_LastLevelIndex++;

        bool pCloseSelect = true;

        float? pExtraTime = null;

        bool CanShowSecondChance = true;
        if (SingletonComponent<Profile>.HasInstance())
        {
            string pExtraLifePart = "GetStartTutorial_LifePart";
            string pFreeLife = "GetStartTutorial_FreeLife";
            // LifePart tutorial not done: fires its trigger and shows no offer and no game over.
            // FreeLife not done: grants one SecondChance, fires its trigger, and the offer still
            // shows.
            if (!Profile.IsTutorialCompleted(pExtraLifePart))
            {
                RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, pExtraLifePart);
                CanShowSecondChance = false;
                pCloseSelect = false;
            }
            else if (!Profile.IsTutorialCompleted(pFreeLife))
            {
                TutorialHelper.GivePowerup(PowerUpName.SecondChance, 1);
                RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, pFreeLife);
                pCloseSelect = false;
            }
        }

        if (CanShowSecondChance)
        {
            PowerupDataManager.PowerupItem[] pAvailableItems = null;
            var pPowerup = SingletonClass<PowerupDataManager>.Instance.GetPowerupByName(powerUpName);
            // When the stored item can't be consumed, one option is built per level returned for
            // the current index, each a copy of the item holding only that level. Otherwise the
            // stored item is offered as is.
            if (!pPowerup.CanConsume())
            {
                var pOPTS = pPowerup.GetItemLevels(m_LastLevelIndex);
                // With no levels, the array stays null and is passed on as null.
                if (pOPTS.Count > 0)
                {
                    pAvailableItems = new PowerupDataManager.PowerupItem[pOPTS.Count];
                    for (int i = 0; i < pOPTS.Count; i++)
                    {
                        pAvailableItems[i] = new PowerupDataManager.PowerupItem(pPowerup.PowerUpName);
                        pAvailableItems[i].pItemData = new PowerupData.PowerupXmlReader.Item(powerUpName,
                            pPowerup.pItemData.Category,
                            pPowerup.pItemData.DescriptionId,
                            pPowerup.pItemData.TitleId,
                            new PowerupData.PowerupXmlReader.ItemLevel[1] { pOPTS[i] },
                            true);
                        pAvailableItems[i].pItemSave = new PowerupData.JsonSerializer.Item(pPowerup.PowerUpName, m_LastLevelIndex, pPowerup.Quantity);
                    }
                }
            }
            else
            {
                pAvailableItems = new PowerupDataManager.PowerupItem[1] {
                    pPowerup
                };
            }

            GameUtility.OpenSelectPowerup(pAvailableItems, OnSelectPowerup, pExtraTime);

            pCloseSelect = false;
        }

        // Game over comes only when no offer was shown and no tutorial branch ran; the argument is
        // true when iLives <= 0.
        if (pCloseSelect)
        {
            GameCycle.GameOver(iLives <= 0);
        }
    }

    private void OnSelectPowerup(PowerupDataManager.PowerupItem pPowerItem)
    {
        // Null or any other powerup counts as declining and ends the game with false.
        if (pPowerItem != null && pPowerItem.PowerUpName == PowerUpName.SecondChance)
        {
            PowerupDataManager.PowerupItem pPowerup = SingletonClass<PowerupDataManager>.Instance.GetPowerupByName(PowerUpName.SecondChance);
            pPowerup.Consume();

            // Saves straight after consuming so the spent item is recorded before the revive runs.
            SingletonClass<PowerupDataManager>.GetInstance().Save();

            Activate(pPowerItem.GetItemLevel(m_LastLevelIndex).ObsValue, pPowerItem.GetItemLevel(m_LastLevelIndex).ObsTime);
        }
        else
        {
            GameCycle.GameOver(false);
        }
    }
    #endregion
}
