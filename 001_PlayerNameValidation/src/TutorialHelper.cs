/*
 * Static helpers that tutorial steps call to inspect and steer the game: locating powerup widgets
 * in popups, granting powerups, deciding whether an upgrade hint applies, easing the global time
 * scale for pauses, driving the player's bot motor and jump input, turning trigger text into names
 * or floats, and managing the fixed list of get-start tutorial parts. Many lookups go through
 * singletons or UIPopupManager and return null or false when the owner is absent.
 */
using UnityEngine;
using System;
using Solmevio;
using Solmevio.Utils;
using Solmevio.JSON;
using Solmevio.Patterns;
using Solmevio.Trigger;
using System.Collections;
using System.Collections.Generic;

public abstract class TutorialHelper {
	public const float PAUSE_DURATION = 0.3f;
	
	protected static string[] m_vFirstTutorials = null;
	
	protected TutorialHelper() {
		
	}
	
	// Find position of an item in the consumable power popup
	public static UIWidget ConsumableFindPowerupWidget(PowerUpName ePowerupType) {
		UIWidget widget = null;
		
		ConsumablePowerPopup pPopup = UIPopupManager.GetPopup<ConsumablePowerPopup>(false);
		if (pPopup != null) {
			UIViewPowerupItem pItem = pPopup.GetPowerupItemByType(ePowerupType);
			if (pItem != null) {
				widget = pItem.GetComponent<UIWidget>();
			}
		}
		
		return widget;
	}
	
	/// <summary>
	/// Adds iAmount only when the item is consumable and CanConsume reports false; otherwise
	/// nothing changes.
	/// </summary>
	public static void GivePowerup(PowerUpName ePowerupType, int iAmount) {
		if (SingletonClass<PowerupDataManager>.HasInstance()) {
			PowerupDataManager.PowerupItem pItem = SingletonClass<PowerupDataManager>.GetInstance().GetPowerupByName(ePowerupType);
			if (pItem != null) {
				if (pItem.Consumable && !pItem.CanConsume()) {
					pItem.AddItemAmount(iAmount);
				}
			}
		}
	}
	
	/// <summary>
	/// Sorts the upgradable items and tests only the first one, which must be below max level and
	/// allowed by MayBuyPowerup. An empty list gives false.
	/// </summary>
	public static bool MayShowUpgradeTutorial() {
		bool bMayShow = false;
		
		List<PowerupDataManager.PowerupItem> vList = SingletonClass<PowerupDataManager>.GetInstance().GetUpgradablePowerupItem();
		GameUtility.SortPowerup(vList);
		
		if (vList.Count > 0) {
			if (SingletonClass<PowerupDataManager>.HasInstance() && SingletonComponent<Wallet>.HasInstance()) {
				var pItem = vList[0];
				if (pItem != null) {
					if (!pItem.IsMaxLevel() && GameUtility.MayBuyPowerup(pItem)) {
						bMayShow = true;
					}
				}
			}
		}
		
		return bMayShow;
	}
	

	/// <summary>
	/// Runs the same test on one named powerup instead of the first sorted item. An unknown powerup
	/// gives false.
	/// </summary>
	public static bool MayShowUpgradeTutorial(PowerUpName ePowerup) {
		bool bMayShow = false;
		
		var pPowerupItem = SingletonClass<PowerupDataManager>.GetInstance().GetPowerupByName(ePowerup);
		if (pPowerupItem != null) {
			if (SingletonClass<PowerupDataManager>.HasInstance() && SingletonComponent<Wallet>.HasInstance()) {
				if (!pPowerupItem.IsMaxLevel() && GameUtility.MayBuyPowerup(pPowerupItem)) {
					bMayShow = true;
				}
			}
		}
		
		return bMayShow;
	}
	
	public static void StoreScrollTo(PowerUpName ePowerup) {
		StorePopup tPopup = UIPopupManager.GetPopup<StorePopup>(true);
		if (tPopup != null) {
			tPopup.ScrollToPowerup(ePowerup);
		}
	}
	
	
	public static UIViewStoreItem StoreGetPowerup(PowerUpName ePowerup) {
		UIViewStoreItem widget = null;
		
		StorePopup tPopup = UIPopupManager.GetPopup<StorePopup>(true);
		if (tPopup != null) {
			widget = tPopup.GetPowerupView(ePowerup);
		}
		
		return widget;
	}
	
	
	/// <summary>
	/// Animates Time.timeScale linearly over PAUSE_DURATION, 0.3 s, through the Pauser adapter.
	/// Pausing runs from 1 to 1e-5 and resuming runs the reverse.
	/// </summary>
	public static void SetPause(bool bPause) {
		float ends;
		float starts;
		float duration = PAUSE_DURATION;
		
		if (bPause) {
			starts = 1;
			ends = 1e-5f;
		} else {
			starts = 1e-5f;
			ends = 1;
		}
		
		Pauser control = new Pauser();
		
	    AnimateFloatValue.Do(
	        control,
	        EZAnimation.ANIM_MODE.To,
	        starts,
	        ends,
	        new EZAnimation.Interpolator(EZAnimation.linear),
	        duration,
	        0f,
	        null,
	        null
	    );
	}
	
	/// <summary>
	/// Exposes Time.timeScale as an IFloatValue, so AnimateFloatValue can read and write it like
	/// any animated float.
	/// </summary>
	private class Pauser : IFloatValue {
		public float Value {
			get { return Time.timeScale; }
			set { Time.timeScale = value; }
		}
	}


	/// <summary>
	/// Passing true includes inactive children, so a deactivated tutorial motor under the player's
	/// Motors is still found.
	/// </summary>
	public static PlayerBotMotorTutorial GetMotor() {
		PlayerBotMotorTutorial botMotorTutorial = null;
		
		if (GameManager.Player != null) {
			Motors pMotors = GameManager.Player.Motors;
			if (pMotors != null) {
				botMotorTutorial = pMotors.GetComponentInChildren<PlayerBotMotorTutorial>(true);
			}
		}
		
		return botMotorTutorial;
	}
	
	public static MovementMotor GetMovementMotor() {
		return GameManager.Player.MovementMotor;
	}
	

	/// <summary>
	/// Enabling reuses an existing tutorial motor, or builds one with obstacle, platform and pickup
	/// checks on, wired to the player's MovementMotor and parented under Motors, and then activates
	/// it. Disabling destroys its GameObject, so the next enable builds a fresh one.
	/// </summary>
	public static void SetTutorialMotorEnabled(bool bEnable) {
		PlayerBotMotorTutorial pBotMotor = TutorialHelper.GetMotor();
		
		if (bEnable) {
			if (pBotMotor == null) {
				GameObject pMotorObject = new GameObject("PlayerBotMotorTutorial");
				pBotMotor = pMotorObject.AddComponent<PlayerBotMotorTutorial>();
				pBotMotor.m_CheckObstacles = true;
				pBotMotor.m_CheckPlatforms = true;
				pBotMotor.m_CheckPickups = true;
				pBotMotor.motor = GameManager.Player.MovementMotor;
				pMotorObject.transform.parent = GameManager.Player.Motors.transform;
			}
			if (pBotMotor != null) {
				pBotMotor.gameObject.SetActive(true);
			}
		} else {
			if (pBotMotor != null) {
				GameObject.Destroy(pBotMotor.gameObject);
			}
		}
	}
	
	public static void CancelJump() {
		MovementMotor pMotor = TutorialHelper.GetMovementMotor();
		if (pMotor != null) {
			pMotor.Jump = false;
		}
	}
	
	/// <summary>
	/// Holds the jump input through a coroutine on Scheduler instead of setting it once.
	/// </summary>
	public static void MiddleJump() {
		MovementMotor pMotor = TutorialHelper.GetMovementMotor();
		if (pMotor != null) {
			Scheduler.Execute(_MiddleJump(pMotor));
		}
	}
	
	/// <summary>
	/// Sets Jump on every frame, because each loop pass yields one frame, until more than 0.21 s
	/// have passed on the stopwatch, and then releases it.
	/// </summary>
	protected static IEnumerator _MiddleJump(MovementMotor pMovementMotor) {
		RenrenorStopwatch pStopwatch = new RenrenorStopwatch (true);
		pStopwatch.Start ();
		
		float fDuration = 0.21f;
		while (pStopwatch.GetTimePast() <= fDuration) {
			pMovementMotor.Jump = true;
			yield return null;
		}
		
		pMovementMotor.Jump = false;
	}
	
	/// <summary>
	/// Only text containing a dot is evaluated with the ENUM option. An enum result becomes its
	/// trigger name, a string result is used as returned, and anything else leaves the text
	/// unchanged.
	/// </summary>
	public static string ConvertValueTriggerName(string sTriggerValue) {
		if (sTriggerValue.Contains(".")) {
			object oEval = RenrenorEval.Eval(sTriggerValue, RenrenorEval.EVAL_OPTIONS.ENUM);
			if (oEval is Enum) {
				sTriggerValue = RenrenorTriggerManager.EnumToName((Enum) oEval);
			} else if (oEval is string) {
				sTriggerValue = oEval.ToString();
			}
		}
		
		return sTriggerValue;
	}
	
	/// <summary>
	/// When evaluation returns null, the text is parsed instead, so "2.5" gives 2.5f and a failed
	/// parse leaves 0. Numeric results are converted, and other non-null results give 0.
	/// </summary>
	public static float ConvertValueFloat(string sValue) {
		float fValue = 0;
		
		object oEval = RenrenorEval.Eval(sValue, RenrenorEval.EVAL_OPTIONS.ENUM);
		if (oEval == null) {
			Single.TryParse(sValue, out fValue);
		} else if (oEval is float || oEval is int || oEval is double) {
			fValue = Convert.ToSingle(oEval);
		}
		
		return fValue;
	}
	
	
	/// <summary>
	/// Builds the seven part names on first use and returns the same cached array afterward.
	/// </summary>
	public static string[] GetGetStartTutorial() {
		if (m_vFirstTutorials == null) {
			m_vFirstTutorials = new string[] {
				"GetStartTutorial_Part1",
				"GetStartTutorial_Part2",
				"GetStartTutorial_Part3",
				"GetStartTutorial_Part4",
				"GetStartTutorial_Part5",
				"GetStartTutorial_Part6",
				"GetStartTutorial_Part7"
			};
		}
		
		return m_vFirstTutorials;
	}
	
	/// <summary>
	/// The last part is checked first and falls through an empty branch, so
	/// "GetStartTutorial_Part3" gives true but "GetStartTutorial_Part7" gives false.
	/// </summary>
	public static bool IsGetStartTutorial(string sTutorial) {
		bool bIs = false;
		
		string[] vTutorials = GetGetStartTutorial();
		if (sTutorial == vTutorials[vTutorials.Length - 1]) {
			
		} else {
			for (int i = 0; i < vTutorials.Length; i++) {
				if (vTutorials[i] == sTutorial) {
					bIs = true;
					break;
				}
			}
		}
		
		return bIs;
	}
	
	/// <summary>
	/// Marks all seven parts not completed, then refreshes the TutorialTriggerer so it sees the
	/// reset. Nothing happens when the profile has no tutorial data.
	/// </summary>
	public static void ResetGetStartTutorial() {
		TutorialData pTutoData = Profile.GetTutoData();
		if (pTutoData != null) {
			string[] vTutorials = TutorialHelper.GetGetStartTutorial();
			for (int i = 0; i < vTutorials.Length; i++) {
				string sTutorial = vTutorials[i];
				pTutoData.SetCompleted(sTutorial, false);
			}
			
			SingletonComponent<TutorialTriggerer>.GetInstance().Refresh();
		}
	}
	
	/// <summary>
	/// True only when a next platform exists and its name contains "Tutorial".
	/// </summary>
	public static bool IsTutorialPlatform() {
		bool bIs = false;
		
		if (PlatformManager.NextPlatform != null && PlatformManager.NextPlatform.PlatformName.Contains("Tutorial") ) {
				bIs = true;
			}

		return bIs;
	}
	
	/// <summary>
	/// Returns the saved Unlocked flag, or false when the manager, the item or its save entry is
	/// missing.
	/// </summary>
	public static bool IsPowerupUnlocked(PowerUpName ePowerup) {
		bool bIs = false;
		
		if (SingletonClass<PowerupDataManager>.HasInstance()) {
			PowerupDataManager pInstance = SingletonClass<PowerupDataManager>.GetInstance();
			
			if (pInstance != null) {
				PowerupDataManager.PowerupItem pPowerupItem = pInstance.GetPowerupByName(ePowerup);
				if (pPowerupItem != null && pPowerupItem.pItemSave != null) {
					bIs = pPowerupItem.pItemSave.Unlocked;
				}
			}
		}
		
		return bIs;
	}
	

	public static bool HasUsedPowerupInRun(PowerUpName ePowerup) {
		bool bHas = false;
		
		var tRunData = GameManager.GetCurrentRunData();
		if (tRunData != null) {
			bHas = tRunData.HasPowerup(ePowerup);
		}
		
		return bHas;
	}
	
	/// <summary>
	/// Either biker shield variant, regular or consumable, counts as using the bike.
	/// </summary>
	public static bool HasUsedBikeInRun() {
		bool bHas = false;

		if (HasUsedPowerupInRun(PowerUpName.BikerShield) || HasUsedPowerupInRun(PowerUpName.ConsumableBikerShield)) {
			bHas = true;
		}
		return bHas;
	}
	
	
	
}
