/*
 * Pause menu shown over gameplay. Waking hides the HUD currency display and starts listening for
 * panel-wake events. Closing shows the display again and removes the listeners. Back input, the
 * close button and Resume all resume the game. Home and Retry first open a yes/cancel dialog, and
 * only its callback closes the popup and then quits to the main menu or reloads the game.
 */
using UnityEngine;
using Solmevio.Localization;
using Solmevio.Trigger;
using Solmevio.Utils;

public class PausePopup : GameBasePopup {
    [HeaderAttribute("PausePopup")]
    [SerializeField] protected UIRenrenorLabel m_labelTitle;
    protected Transform m_tTitle;
    protected string m_sText;
    
    protected override void OnWake(){
        base.OnWake();

        // Listens to every panel wake, so the pause menu can close itself when the results popup
        // appears (see OnPanelOnWake).
        RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, OnPanelOnWake);

        // The HUD window may be absent, so each lookup is null-checked. The currency info hidden
        // here is shown again in OnClose, so those two calls must stay paired.
        GameplayHUDWindow pWindow = UIWindowManager.GetWindow<GameplayHUDWindow>(true);
        if(pWindow != null) {
            pWindow.SetCurrencyInfoVisible(false);
        }
    }

    protected override void AfterWake() {
        base.AfterWake();
    }

	
	protected override void OnClose() {
		base.OnClose();

        // Removes every listener this popup registered, including the panel-wake listener added in
        // OnWake.
        RenrenorTriggerManager.RemoveEvent(this);

        GameplayHUDWindow pWindow = UIWindowManager.GetWindow<GameplayHUDWindow>(true);
        if(pWindow != null) {
            pWindow.SetCurrencyInfoVisible(true);
        }
	}

	protected override void OnSleep(){
		base.OnSleep();
	}

    protected override void DoShowAnimation() {
        DoShowAnimationPatternTween();
    }

    protected override void DoHideAnimation() {
        DoHideAnimationPatternTween();
    }

	protected override void OnInputBack() {
		DoResume();
	}

	protected override void OnClickCloseButton() {
		DoResume();
	}

    protected override UIPlayTween[] FindAndPlayTweens(bool bShow) {
        return RenrenorNGUITools.PlayTweenAll(bShow, gameObject, 0);
    }

    public void OnClickHome() {
        // DoGoBackHome is passed as the dialog's callback, so nothing is quit until the dialog
        // invokes it.
        GenericPopup.SpawnYesCancel(Lokaki.GetText(274), Lokaki.GetText("UI_QUIT_GAME"), null, null, DoGoBackHome);
	}

	public void OnClickSettings() {
		UIPopupManager.OpenPopup<SettingsPopup>();
	}

	public void OnClickRetry() {
        GenericPopup.SpawnYesCancel(Lokaki.GetText(274), Lokaki.GetText("UI_RESTART"), null, null, DoRetry);
	}

	public void OnClickResume() {
		DoResume();
	}

	protected void DoGoBackHome() {
		// Quitting and opening the main menu run inside CloseAndDoSomething, the same wrapper that
		// DoRetry and DoResume use.
		CloseAndDoSomething(delegate () {
			GameCycle.QuitGame();

			// Needed to full redraw the menu at once. Otherwise it creates a delay on opening.
			UIWindowManager.OpenWindow<MainMenuWindow>();
		});
	}

    protected void DoRetry() {
        CloseAndDoSomething(delegate () {
            GameUtility.LoadGame();
        });
    }

    protected void DoResume() {
        CloseAndDoSomething(delegate () {
            GameCycle.ResumeGame();
        });
    }

    /// <summary>
    /// Only a wake event whose parameter is a ResultsNormalPopup closes the pause menu, so it does
    /// not stay open above the results screen.
    /// </summary>
    protected void OnPanelOnWake(RenrenorTriggerEvent pEvent) {
        if(pEvent.HasParam<ResultsNormalPopup>()) {
            Close();
        }
    }
}
