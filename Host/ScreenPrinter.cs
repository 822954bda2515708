// The Host's screen as text: the open window, popups and frames, each with the text of its active
// labels that show something (named by the panel's serialized field that points at the label, else
// by the object's name), its progress bars, the sprites it shows (their image names, e.g. the HUD's
// hearts), the images it shows (their size), text inputs and buttons, and the public OnClick methods
// that can be tapped. The older scenes' content manager's current screen the same way (its manager
// names the labels; every button shown, a list item's after it), and with nothing else to show, the
// scene's own sprites (the splash pictures as they fade).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class ScreenPrinter
{
	private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	private static readonly FieldInfo CURRENT_SCREEN = typeof(ContentManager).GetField("currentActiveScreen", BindingFlags.Instance | BindingFlags.NonPublic);

	/// <summary>
	/// The open panels, top first: popups (last opened on top), frames, then the window.
	/// </summary>
	public static List<UIRenrenorPanel> GetOpenPanels()
	{
		List<UIRenrenorPanel> lPanels = new List<UIRenrenorPanel>();
		if (UIPopupManager.HasInstance())
		{
			IList<UIPopup> lPopups = UIPopupManager.GetInstance().GetOpenPopups();
			for (int i = lPopups.Count - 1; i >= 0; i--)
			{
				if (lPopups[i] != null)
				{
					lPanels.Add(lPopups[i]);
				}
			}
		}
		foreach (UIFrame pFrame in UIFrameManager.GetAllFrames())
		{
			if (pFrame.IsOpen())
			{
				lPanels.Add(pFrame);
			}
		}
		UIWindow pWindow = UIWindowManager.GetCurrentWindow();
		if (pWindow != null && pWindow.IsOpen())
		{
			lPanels.Add(pWindow);
		}
		return lPanels;
	}

	/// <summary>
	/// The older scenes' current screen: the "camera" object their content manager last switched to,
	/// with that manager; null when none is shown.
	/// </summary>
	private static GameObject GetOlderScreen(out ContentManager pManager)
	{
		foreach (ContentManager pCandidate in UnityEngine.Object.FindObjectsOfType<ContentManager>())
		{
			GameObject goScreen = CURRENT_SCREEN.GetValue(pCandidate) as GameObject;
			if (goScreen != null)
			{
				pManager = pCandidate;
				return goScreen;
			}
		}
		pManager = null;
		return null;
	}

	/// <summary>
	/// Where what is shown hangs: the open panels, top first, then the older scenes' current screen.
	/// </summary>
	public static List<Transform> GetOpenRoots()
	{
		List<Transform> lRoots = GetOpenPanels().Select(p => p.transform).ToList();
		ContentManager pManager;
		GameObject goScreen = GetOlderScreen(out pManager);
		if (goScreen != null)
		{
			lRoots.Add(goScreen.transform);
		}
		return lRoots;
	}

	public static string Print()
	{
		StringBuilder pText = new StringBuilder();
		pText.AppendFormat("-- frame {0}, {1:0.00}s --", Time.frameCount, Time.time).AppendLine();
		List<UIRenrenorPanel> lPanels = GetOpenPanels();
		ContentManager pManager;
		GameObject goOlder = GetOlderScreen(out pManager);
		if (lPanels.Count == 0 && goOlder == null)
		{
			pText.AppendLine("(no window, popup or frame open)");
			PrintSceneSprites(pText);
		}
		foreach (UIRenrenorPanel pPanel in lPanels)
		{
			PrintPanel(pPanel, pText);
		}
		if (goOlder != null)
		{
			PrintOlderScreen(pManager, goOlder, pText);
		}
		if (UIRenrenorCamera.HasInstance() && UIRenrenorCamera.GetInstance().IsInputLocked())
		{
			pText.AppendLine("(input locked)");
		}
		return pText.ToString();
	}

	private static void PrintPanel(UIRenrenorPanel pPanel, StringBuilder pText)
	{
		string sKind = pPanel is UIPopup ? "popup" : (pPanel is UIFrame ? "frame" : "window");
		pText.AppendFormat("{0} {1}{2}", sKind, pPanel.GetType().Name, pPanel.IsAnimating() ? " (animating)" : "").AppendLine();
		PrintContent(pPanel, pText, false);

		List<string> lTaps = GetTapMethods(pPanel.GetType())
			.Select(m => m.GetParameters().Length == 1 && !m.GetParameters()[0].IsOptional ? m.Name + " <" + m.GetParameters()[0].ParameterType.Name + ">" : m.Name)
			.ToList();
		if (lTaps.Count > 0)
		{
			pText.Append("  tap: ").AppendLine(string.Join(", ", lTaps));
		}
	}

	/// <summary>
	/// "screen Manager.field: its shown parts", then its content: the labels named by the screen's
	/// own manager (the behaviour on the camera object beside its switcher and stack), and all its
	/// buttons by name (tap Manager.field NAME).
	/// </summary>
	private static void PrintOlderScreen(ContentManager pManager, GameObject goScreen, StringBuilder pText)
	{
		FieldInfo pField = pManager.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(f => f.GetValue(pManager) as GameObject == goScreen);
		string sParts = string.Join(", ", goScreen.GetComponentsInChildren<ContentController>(false).Select(c => c.name));
		pText.AppendFormat("screen {0}.{1}: {2}", pManager.GetType().Name, pField != null ? pField.Name : goScreen.name, sParts).AppendLine();
		Component pOwner = goScreen.GetComponents<MonoBehaviour>().FirstOrDefault(c => !(c is ContentSwitcher) && !(c is ContentStack));
		PrintContent(pOwner ?? goScreen.transform, pText, true);
	}

	/// <summary>
	/// The scene's own active sprites, outside the UI root, with how opaque each is.
	/// </summary>
	private static void PrintSceneSprites(StringBuilder pText)
	{
		List<string> lSprites = new List<string>();
		foreach (UISprite pSprite in UnityEngine.Object.FindObjectsOfType<UISprite>())
		{
			if (pSprite.enabled && !string.IsNullOrEmpty(pSprite.spriteName) && pSprite.GetComponentInParent<UIRoot>() == null)
			{
				lSprites.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1} (alpha {2:0.00})", pSprite.name, pSprite.spriteName, pSprite.alpha));
			}
		}
		if (lSprites.Count > 0)
		{
			pText.Append("  sprites: ").AppendLine(string.Join("; ", lSprites));
		}
	}

	/// <summary>
	/// What the owner's object shows; bAllButtons: every button and toggle with listeners by its name
	/// (a list item's after the item, in brackets), else only those the owner's fields name.
	/// </summary>
	private static void PrintContent(Component pPanel, StringBuilder pText, bool bAllButtons)
	{
		Dictionary<Component, string> dNames = SerializedReferences(pPanel);
		Dictionary<Component, MonoBehaviour> dItems = ItemLabels(pPanel, dNames);
		List<MonoBehaviour> lItems = new List<MonoBehaviour>();
		Dictionary<MonoBehaviour, List<string>> dItemTexts = new Dictionary<MonoBehaviour, List<string>>();
		foreach (UILabel pLabel in pPanel.GetComponentsInChildren<UILabel>(false))
		{
			if (!pLabel.enabled || string.IsNullOrEmpty(pLabel.text) || IsInsideInput(pLabel, pPanel))
			{
				continue;
			}
			MonoBehaviour pItem;
			if (dItems.TryGetValue(pLabel, out pItem))
			{
				if (!dItemTexts.ContainsKey(pItem))
				{
					lItems.Add(pItem);
					dItemTexts.Add(pItem, new List<string>());
				}
				dItemTexts[pItem].Add(OneLine(pLabel.text));
				continue;
			}
			pText.AppendFormat("  {0}: {1}", NameOf(pLabel, dNames), OneLine(pLabel.text)).AppendLine();
		}
		// A list item (a view of its own that holds the labels) on one line.
		foreach (MonoBehaviour pItem in lItems)
		{
			string sButtons = bAllButtons ? string.Join(", ", ItemButtons(pItem)) : "";
			pText.AppendFormat("  item {0}: {1}{2}", pItem.GetType().Name, string.Join(" | ", dItemTexts[pItem]), sButtons.Length > 0 ? " [" + sButtons + "]" : "").AppendLine();
		}

		foreach (UIProgressBar pBar in pPanel.GetComponentsInChildren<UIProgressBar>(false))
		{
			pText.AppendFormat(CultureInfo.InvariantCulture, "  {0}: {1:0}%", NameOf(pBar, dNames), pBar.value * 100f).AppendLine();
		}

		string sSprites = PrintSprites(pPanel, dNames);
		if (sSprites.Length > 0)
		{
			pText.Append("  sprites: ").AppendLine(sSprites);
		}

		foreach (UITexture pImage in pPanel.GetComponentsInChildren<UITexture>(false))
		{
			if (pImage.enabled && pImage.mainTexture != null)
			{
				pText.AppendFormat("  image {0}: {1}x{2}", NameOf(pImage, dNames), pImage.mainTexture.width, pImage.mainTexture.height).AppendLine();
			}
		}

		foreach (UIInput pInput in pPanel.GetComponentsInChildren<UIInput>(false))
		{
			pText.AppendFormat("  input {0}: \"{1}\"", NameOf(pInput, dNames), OneLine(pInput.value)).AppendLine();
		}

		List<string> lButtons = new List<string>();
		foreach (UIButton pButton in pPanel.GetComponentsInChildren<UIButton>(false))
		{
			if (dNames.ContainsKey(pButton))
			{
				lButtons.Add(dNames[pButton] + (pButton.isEnabled ? "" : " (disabled)"));
			}
			else if (bAllButtons && !lItems.Any(i => pButton.transform.IsChildOf(i.transform)))
			{
				lButtons.Add(pButton.name + (pButton.isEnabled ? "" : " (disabled)"));
			}
		}
		if (bAllButtons)
		{
			foreach (UIToggle pToggle in pPanel.GetComponentsInChildren<UIToggle>(false))
			{
				if (EventDelegate.IsValid(pToggle.onChange))
				{
					lButtons.Add(pToggle.name + (pToggle.value ? " (on)" : ""));
				}
			}
		}
		if (lButtons.Count > 0)
		{
			pText.Append("  buttons: ").AppendLine(string.Join(", ", lButtons));
		}
	}

	/// <summary>
	/// The item's fields that point at an object with an active button (tap ItemType.field LABEL).
	/// </summary>
	private static IEnumerable<string> ItemButtons(MonoBehaviour pItem)
	{
		for (Type pType = pItem.GetType(); pType != null && pType != typeof(MonoBehaviour); pType = pType.BaseType)
		{
			foreach (FieldInfo pField in pType.GetFields(FIELD_FLAGS))
			{
				object pValue = pField.GetValue(pItem);
				GameObject goValue = pValue is Component ? ((Component)pValue).gameObject : pValue as GameObject;
				if (goValue != null && goValue.activeInHierarchy && goValue.GetComponent<UIButton>() != null)
				{
					yield return pField.Name;
				}
			}
		}
	}

	/// <summary>
	/// The active sprites that show an image, by the panel's field that points at them (an array
	/// field, such as the HUD's hearts, as a whole) else by their object's name, with a count of each
	/// image: "health: sprite-life-active x2, sprite-life-loser".
	/// </summary>
	private static string PrintSprites(Component pPanel, Dictionary<Component, string> dNames)
	{
		Dictionary<Component, string> dArrays = ArrayReferences(pPanel);
		List<string> lOwners = new List<string>();
		Dictionary<string, List<KeyValuePair<string, int>>> dImages = new Dictionary<string, List<KeyValuePair<string, int>>>();
		foreach (UISprite pSprite in pPanel.GetComponentsInChildren<UISprite>(false))
		{
			if (!pSprite.enabled || string.IsNullOrEmpty(pSprite.spriteName))
			{
				continue;
			}
			string sOwner;
			if (!dArrays.TryGetValue(pSprite, out sOwner))
			{
				sOwner = NameOf(pSprite, dNames);
			}
			List<KeyValuePair<string, int>> lImages;
			if (!dImages.TryGetValue(sOwner, out lImages))
			{
				lOwners.Add(sOwner);
				dImages.Add(sOwner, lImages = new List<KeyValuePair<string, int>>());
			}
			int iIndex = lImages.FindIndex(p => p.Key == pSprite.spriteName);
			if (iIndex < 0)
			{
				lImages.Add(new KeyValuePair<string, int>(pSprite.spriteName, 1));
			}
			else
			{
				lImages[iIndex] = new KeyValuePair<string, int>(pSprite.spriteName, lImages[iIndex].Value + 1);
			}
		}
		return string.Join("; ", lOwners.Select(sOwner => sOwner + ": " + string.Join(", ", dImages[sOwner].Select(p => p.Value > 1 ? p.Key + " x" + p.Value : p.Key))));
	}

	/// <summary>
	/// The components in the panel's own serialized array fields, by field name.
	/// </summary>
	private static Dictionary<Component, string> ArrayReferences(Component pOwner)
	{
		Dictionary<Component, string> dNames = new Dictionary<Component, string>();
		for (Type pType = pOwner.GetType(); pType != null && pType != typeof(MonoBehaviour); pType = pType.BaseType)
		{
			foreach (FieldInfo pField in pType.GetFields(FIELD_FLAGS))
			{
				if ((!pField.IsPublic && pField.GetCustomAttribute<SerializeField>() == null) || !typeof(Component[]).IsAssignableFrom(pField.FieldType))
				{
					continue;
				}
				Component[] vValues = pField.GetValue(pOwner) as Component[];
				foreach (Component pValue in vValues ?? new Component[0])
				{
					if (pValue != null && !dNames.ContainsKey(pValue))
					{
						dNames.Add(pValue, pField.Name);
					}
				}
			}
		}
		return dNames;
	}

	/// <summary>
	/// The public OnClick methods a button of the panel could be wired to (at most one argument).
	/// </summary>
	public static IEnumerable<MethodInfo> GetTapMethods(Type pType)
	{
		return pType.GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(m => m.Name.StartsWith("OnClick", StringComparison.Ordinal) && m.GetParameters().Count(p => !p.IsOptional) <= 1)
			.GroupBy(m => m.Name).Select(g => g.First())
			.OrderBy(m => m.Name, StringComparer.Ordinal);
	}

	/// <summary>
	/// The components the panel's own serialized fields point at, by field name.
	/// </summary>
	public static Dictionary<Component, string> SerializedReferences(Component pOwner)
	{
		Dictionary<Component, string> dNames = new Dictionary<Component, string>();
		for (Type pType = pOwner.GetType(); pType != null && pType != typeof(MonoBehaviour); pType = pType.BaseType)
		{
			foreach (FieldInfo pField in pType.GetFields(FIELD_FLAGS))
			{
				if (!pField.IsPublic && pField.GetCustomAttribute<SerializeField>() == null)
				{
					continue;
				}
				Component pValue = pField.GetValue(pOwner) as Component;
				if (pValue != null && !dNames.ContainsKey(pValue))
				{
					dNames.Add(pValue, pField.Name);
				}
			}
		}
		return dNames;
	}

	/// <summary>
	/// The labels of list items: the views under the panel, other than the panel and what it points
	/// at, that point at labels. A label goes to the outermost such view above it (a row's price view
	/// is part of the row), else to the view that points at it. The panel's own references are left out.
	/// </summary>
	private static Dictionary<Component, MonoBehaviour> ItemLabels(Component pPanel, Dictionary<Component, string> dPanelNames)
	{
		Dictionary<Component, MonoBehaviour> dItems = new Dictionary<Component, MonoBehaviour>();
		HashSet<MonoBehaviour> hViews = new HashSet<MonoBehaviour>();
		foreach (MonoBehaviour pOwner in pPanel.GetComponentsInChildren<MonoBehaviour>(false))
		{
			if (pOwner == pPanel || pOwner is UIWidget || dPanelNames.ContainsKey(pOwner))
			{
				continue;
			}
			foreach (Component pReference in SerializedReferences(pOwner).Keys)
			{
				if (pReference is UILabel && !dPanelNames.ContainsKey(pReference))
				{
					hViews.Add(pOwner);
					if (!dItems.ContainsKey(pReference))
					{
						dItems.Add(pReference, pOwner);
					}
				}
			}
		}
		foreach (UILabel pLabel in pPanel.GetComponentsInChildren<UILabel>(false))
		{
			if (dPanelNames.ContainsKey(pLabel))
			{
				continue;
			}
			for (Transform tParent = pLabel.transform; tParent != null && tParent != pPanel.transform; tParent = tParent.parent)
			{
				foreach (MonoBehaviour pView in tParent.GetComponents<MonoBehaviour>())
				{
					if (hViews.Contains(pView))
					{
						dItems[pLabel] = pView;
					}
				}
			}
		}
		return dItems;
	}

	private static bool IsInsideInput(UILabel pLabel, Component pPanel)
	{
		UIInput pInput = pLabel.GetComponentInParent<UIInput>();
		return pInput != null && pInput.label == pLabel;
	}

	private static string NameOf(Component pComponent, Dictionary<Component, string> dNames)
	{
		string sName;
		return dNames.TryGetValue(pComponent, out sName) ? sName : pComponent.name;
	}

	private static string OneLine(string sText)
	{
		return (sText ?? "").Replace("\r", "").Replace("\n", " / ");
	}
}
