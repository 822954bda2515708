using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.Utils
{
	/// <summary>
	/// Helpers over NGUI: playing, finishing and stopping tweens, moving views under a new parent,
	/// coloured and linked label text, the typewriter effect, and the panel on top.
	/// </summary>
	public static class RenrenorNGUITools
	{
		#region Tweens

		/// <summary>
		/// Plays the UIPlayTween on the object forwards or backwards, and gives it (null when the
		/// object has none). Playing forwards shows the object first if it is hidden.
		/// </summary>
		public static UIPlayTween PlayTween(bool bForward, GameObject pObject)
		{
			if (pObject == null)
			{
				return null;
			}

			return PlayTween(bForward, pObject.GetComponent<UIPlayTween>());
		}

		public static UIPlayTween PlayTween(bool bForward, UIWidget pWidget)
		{
			return pWidget != null ? PlayTween(bForward, pWidget.gameObject) : null;
		}

		public static UIPlayTween PlayTween(bool bForward, UIPlayTween pTween)
		{
			if (pTween == null)
			{
				return null;
			}

			if (bForward)
			{
				GameObject pTarget = pTween.tweenTarget != null ? pTween.tweenTarget : pTween.gameObject;
				if (!pTarget.activeInHierarchy)
				{
					NGUITools.SetActive(pTarget, true);
				}
			}

			pTween.Play(bForward);
			return pTween;
		}

		/// <summary>
		/// Plays every active UIPlayTween on the object and below it, and gives them.
		/// </summary>
		public static UIPlayTween[] PlayTweenAll(bool bForward, GameObject pObject)
		{
			return PlayTweens(bForward, pObject, null);
		}

		/// <summary>
		/// As PlayTweenAll, for the UIPlayTweens of that tween group only.
		/// </summary>
		public static UIPlayTween[] PlayTweenAll(bool bForward, GameObject pObject, int iGroup)
		{
			return PlayTweens(bForward, pObject, iGroup);
		}

		/// <summary>
		/// Plays from its start every tweener of that group on the object and below it (hidden ones
		/// included, they play when shown), and gives them.
		/// </summary>
		public static UITweener[] PlayTweenerAll(bool bForward, GameObject pObject, int iGroup)
		{
			if (pObject == null)
			{
				return new UITweener[0];
			}

			List<UITweener> lTweeners = new List<UITweener>();
			foreach (UITweener pTweener in pObject.GetComponentsInChildren<UITweener>(true))
			{
				if (pTweener.tweenGroup == iGroup)
				{
					// Play sets the direction that ResetToBeginning starts from.
					pTweener.Play(bForward);
					pTweener.ResetToBeginning();
					pTweener.Play(bForward);
					lTweeners.Add(pTweener);
				}
			}
			return lTweeners.ToArray();
		}

		/// <summary>
		/// Brings every running tweener on the object and below it to its end at once, and runs its
		/// onFinished as its own end would.
		/// </summary>
		public static void FinishTweenAll(GameObject pObject)
		{
			if (pObject == null)
			{
				return;
			}

			foreach (UITweener pTweener in pObject.GetComponentsInChildren<UITweener>(true))
			{
				if (!pTweener.enabled)
				{
					continue;
				}

				float fEnd = pTweener.direction == AnimationOrTween.Direction.Reverse ? 0f : 1f;
				pTweener.tweenFactor = fEnd;
				pTweener.Sample(fEnd, true);
				pTweener.enabled = false;

				UITweener pBefore = UITweener.current;
				UITweener.current = pTweener;
				EventDelegate.Execute(pTweener.onFinished);
				UITweener.current = pBefore;
			}
		}

		/// <summary>
		/// Stops every tweener on the object and below it where it is.
		/// </summary>
		public static void StopTweenAll(GameObject pObject)
		{
			if (pObject == null)
			{
				return;
			}

			foreach (UITweener pTweener in pObject.GetComponentsInChildren<UITweener>(true))
			{
				pTweener.enabled = false;
			}
		}

		#endregion
		#region Hierarchy

		/// <summary>
		/// Puts the child under the parent keeping its local position, rotation and scale, on the
		/// parent's layer (the child's children too), as NGUI widgets expect.
		/// </summary>
		public static void Reparent(Transform tParent, Transform tChild)
		{
			if (tChild == null)
			{
				return;
			}

			tChild.SetParent(tParent, false);
			if (tParent != null)
			{
				SetLayer(tChild, tParent.gameObject.layer);
			}
			NGUITools.MarkParentAsChanged(tChild.gameObject);
		}

		#endregion
		#region Text

		/// <summary>
		/// The text in that colour, in NGUI's encoding: [RRGGBB]text[-].
		/// </summary>
		public static string BuildColouredText(string sText, RenrenorColor pColor)
		{
			return "[" + pColor.ToHex() + "]" + sText + "[-]";
		}

		/// <summary>
		/// The text as a link to sUrl in NGUI's encoding ([url=sUrl]text[/url]), coloured if a colour
		/// is given; a label tapped on it gives sUrl (UILabel.GetUrlAtPosition).
		/// </summary>
		public static string BuildLabelUrl(string sUrl, string sText, RenrenorColor? pColor)
		{
			string sShown = pColor.HasValue ? BuildColouredText(sText, pColor.Value) : sText;
			return "[url=" + sUrl + "]" + sShown + "[/url]";
		}

		/// <summary>
		/// Reveals the label's text a character at a time over fDuration seconds (real time); 0 or
		/// less shows it whole at once, stopping an effect still running.
		/// </summary>
		public static void PlayWriterEffect(UIRenrenorLabel pLabel, float fDuration)
		{
			if (pLabel == null)
			{
				return;
			}

			string sText = pLabel.text;
			TypewriterEffect pEffect = pLabel.GetComponent<TypewriterEffect>();

			if (pEffect != null)
			{
				// Finishing a running effect writes back the text it was revealing.
				pEffect.Finish();
				pLabel.text = sText;
			}

			if (fDuration <= 0f)
			{
				if (pEffect != null)
				{
					pEffect.enabled = false;
				}
				return;
			}

			if (pEffect == null)
			{
				pEffect = pLabel.gameObject.AddComponent<TypewriterEffect>();
			}

			pEffect.charsPerSecond = Mathf.Max(1, Mathf.CeilToInt(CountShownCharacters(pLabel, sText) / fDuration));
			pEffect.enabled = true;
			pEffect.ResetToBeginning();
		}

		#endregion
		#region Panels

		/// <summary>
		/// The popup on top, or the window shown when no popup is open; null when there is neither.
		/// </summary>
		public static UIRenrenorPanel GetCurrentPanel()
		{
			if (UIPopupManager.HasInstance())
			{
				UIPopup pPopup = UIPopupManager.GetInstance().GetCurrentPopup();
				if (pPopup != null)
				{
					return pPopup;
				}
			}

			return UIWindowManager.GetCurrentWindow();
		}

		#endregion
		#region Private methods

		private static UIPlayTween[] PlayTweens(bool bForward, GameObject pObject, int? iGroup)
		{
			if (pObject == null)
			{
				return new UIPlayTween[0];
			}

			List<UIPlayTween> lTweens = new List<UIPlayTween>();
			foreach (UIPlayTween pTween in pObject.GetComponentsInChildren<UIPlayTween>())
			{
				if (iGroup == null || pTween.tweenGroup == iGroup.Value)
				{
					pTween.Play(bForward);
					lTweens.Add(pTween);
				}
			}
			return lTweens.ToArray();
		}

		private static void SetLayer(Transform tObject, int iLayer)
		{
			tObject.gameObject.layer = iLayer;
			for (int i = 0; i < tObject.childCount; i++)
			{
				SetLayer(tObject.GetChild(i), iLayer);
			}
		}

		/// <summary>
		/// The characters a reader sees: NGUI encoding tags are left out when the label reads them.
		/// </summary>
		private static int CountShownCharacters(UILabel pLabel, string sText)
		{
			int iCount = 0;
			for (int i = 0; i < sText.Length; )
			{
				int iSymbol = pLabel.supportEncoding ? UILabel.SymbolLength(sText, i) : 0;
				if (iSymbol > 0)
				{
					i += iSymbol;
					continue;
				}
				iCount++;
				i++;
			}
			return iCount;
		}

		#endregion
	}
}
