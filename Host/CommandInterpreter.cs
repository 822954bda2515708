// The Host's device: runs frames and carries out typed commands, one a line.
//   wait N | wait 2.5s        run N frames, or that many simulated seconds
//   screen                    print the open window, popups and frames, or the older screen (ScreenPrinter)
//   tap Type.Method [ARG]     call the public OnClick method of the open component of that type
//                             (ARG for a method with one argument: a value, or the name or label
//                             text of a list item under the component, e.g. a country view)
//   tap Type.field            click the button that field of the open component points at
//   tap Type.member ARG       ARG names which one: of a list item type (a store row), the one named or
//                             labelled ARG on the open panels (or the older screen); of a panel's
//                             field, the button or toggle under it named or labelled ARG (a tab; also
//                             an older screen's button: tap MenuContentManager.store Upgrades)
//   type Type.field TEXT      type TEXT into that UIInput (value, then its onChange and onSubmit),
//                             or drag that slider to TEXT (a value from 0 to 1)
//   key KeyCode N             hold a key for N frames
//   touch N                   hold a touch in the middle of the screen for N frames
//   background | foreground   the app leaves the screen (loses focus, pauses; no frames run) or comes back
//   analytics                 print the events the analytics back-ends were sent since the last time
//   memory OLD NEW            a memory editor writes NEW over the game's obscured values holding OLD
//   quit                      end (Application.Quit ends too)
// Lines starting with # are comments. While a web request is unanswered each frame also lets a
// frame's worth of real time pass, since the game's web timeouts count simulated time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public class CommandInterpreter
{
	private const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	private const float UNLOCK_WAIT_SECONDS = 5f;

	private readonly TextWriter m_pOut;

	public CommandInterpreter(TextWriter pOut)
	{
		m_pOut = pOut;
	}

	public bool IsQuitting
	{
		get { return EngineHost.IsQuitting; }
	}

	public bool QuitByCommand { get; private set; }

	#region Frames

	/// <summary>
	/// One frame; while web requests are pending, up to a frame of real time passes for them.
	/// </summary>
	public static void RunFrame()
	{
		EngineHost.RunFrame();
		if (EngineHost.PendingWebRequests > 0)
		{
			DateTime dUntil = DateTime.UtcNow.AddSeconds(EngineHost.FixedStep);
			while (EngineHost.PendingWebRequests > 0 && DateTime.UtcNow < dUntil)
			{
				Thread.Sleep(1);
			}
		}
	}

	public static void RunFrames(int iFrames)
	{
		for (int i = 0; i < iFrames && !EngineHost.IsQuitting; i++)
		{
			RunFrame();
		}
	}

	public static void RunSeconds(float fSeconds)
	{
		RunFrames(Math.Max(1, (int)Math.Ceiling(fSeconds / EngineHost.FixedStep - 0.0001)));
	}

	#endregion
	#region Commands

	/// <summary>
	/// Carries out one command line. Returns false on quit.
	/// </summary>
	public bool Execute(string sLine)
	{
		sLine = (sLine ?? "").Trim();
		if (sLine.Length == 0 || sLine.StartsWith("#", StringComparison.Ordinal))
		{
			return !IsQuitting;
		}
		string[] vWords = sLine.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (vWords[0].ToLowerInvariant())
			{
				case "wait":
					Wait(Argument(vWords, 1));
					break;
				case "screen":
					m_pOut.Write(ScreenPrinter.Print());
					break;
				case "tap":
					Tap(Argument(vWords, 1), vWords.Length > 2 ? vWords[2] : null);
					break;
				case "type":
					TypeText(Argument(vWords, 1), vWords.Length > 2 ? vWords[2] : "");
					break;
				case "key":
					HoldKey(Argument(vWords, 1), vWords.Length > 2 ? ParseCount(vWords[2]) : 1);
					break;
				case "touch":
					HoldTouch(vWords.Length > 1 ? ParseCount(vWords[1]) : 1);
					break;
				case "background":
					EngineHost.SendApplicationFocus(false);
					EngineHost.SendApplicationPause(true);
					break;
				case "foreground":
					EngineHost.SendApplicationPause(false);
					EngineHost.SendApplicationFocus(true);
					RunFrame();
					break;
				case "analytics":
					m_pOut.Write(GameScenes.PrintAnalytics());
					break;
				case "memory":
					m_pOut.WriteLine("memory: " + MemoryEditor.Edit(ParseLong(Argument(vWords, 1)), ParseLong(Argument(vWords, 2))) + " values written");
					RunFrame();
					break;
				case "quit":
					QuitByCommand = true;
					EngineHost.Quit();
					RunFrame();
					return false;
				case "help":
					m_pOut.WriteLine("wait N | wait 2.5s | screen | tap Type.Method [ARG] | tap Type.buttonField | type Type.inputField TEXT | type Type.slider 0.5 | key KeyCode N | touch N | background | foreground | analytics | memory OLD NEW | quit");
					break;
				default:
					throw new ArgumentException("unknown command \"" + vWords[0] + "\" (help lists them)");
			}
		}
		catch (ArgumentException e)
		{
			m_pOut.WriteLine("! " + e.Message);
		}
		catch (TargetInvocationException e)
		{
			m_pOut.WriteLine("! the game threw " + e.InnerException);
		}
		return !IsQuitting;
	}

	private void Wait(string sAmount)
	{
		if (sAmount.EndsWith("s", StringComparison.OrdinalIgnoreCase))
		{
			float fSeconds;
			if (!float.TryParse(sAmount.Substring(0, sAmount.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out fSeconds) || fSeconds < 0f)
			{
				throw new ArgumentException("wait: not a number of seconds: " + sAmount);
			}
			RunSeconds(fSeconds);
		}
		else
		{
			RunFrames(ParseCount(sAmount));
		}
	}

	/// <summary>
	/// A method taking one argument gets sArgument: a value, or for a component (a list item such
	/// as a country view) the active one under the target whose name or label text it is. Otherwise
	/// sArgument names which one is tapped: for a type that is no panel, its list item (a view under
	/// the open panels) named or labelled so; for a panel's field, the button or toggle under it
	/// named or labelled so (a tab).
	/// </summary>
	private void Tap(string sTarget, string sArgument)
	{
		string sType;
		string sMember;
		Component pTarget = FindTarget(sTarget, out sType, out sMember);
		WaitForInput();

		MethodInfo[] vMethods = pTarget.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == sMember).ToArray();
		if (sArgument != null && !(pTarget is UIRenrenorPanel) && !vMethods.Any(m => m.GetParameters().Length == 1)
			&& (vMethods.Length > 0 || FindItemOrNull(sType, sArgument) != null))
		{
			pTarget = FindItem(sType, sArgument);
			sArgument = null;
		}
		MethodInfo pMethod = vMethods.FirstOrDefault(m => sArgument == null ? m.GetParameters().All(p => p.IsOptional) : m.GetParameters().Length == 1);
		if (pMethod != null)
		{
			object[] vArguments = sArgument == null
				? pMethod.GetParameters().Select(p => p.DefaultValue).ToArray()
				: new[] { ParseArgument(pTarget, pMethod.GetParameters()[0].ParameterType, sArgument) };
			RunAsInput(() => pMethod.Invoke(pTarget, vArguments));
			return;
		}

		object pValue = GetMember(pTarget, sMember);
		if (sArgument != null)
		{
			pValue = FindNamed(ComponentOf<Transform>(pValue), sArgument, c => c is UIButton || c is UIToggle);
			if (pValue == null)
			{
				throw new ArgumentException("no button or toggle named or labelled \"" + sArgument + "\" under " + sType + "." + sMember);
			}
		}
		UIButton pButton = ComponentOf<UIButton>(pValue);
		UIToggle pToggle = ComponentOf<UIToggle>(pValue);
		if (pButton == null && pToggle == null)
		{
			throw new ArgumentException(sType + "." + sMember + " is neither a public OnClick method without arguments nor a button");
		}
		GameObject goClicked = pButton != null ? pButton.gameObject : pToggle.gameObject;
		if (!goClicked.activeInHierarchy || (pButton != null && !pButton.isEnabled))
		{
			throw new ArgumentException(sType + "." + sMember + " is hidden or disabled");
		}
		// The click NGUI sends to the tapped object: a button runs its onClick delegates, a toggle flips.
		RunAsInput(() => goClicked.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver));
	}

	/// <summary>
	/// NGUI delivers a tap from its camera's update: the action runs in the next frame's update pass,
	/// so what it starts (coroutines, views it shows) runs the rest of that frame as on a device.
	/// </summary>
	private static void RunAsInput(Action dAction)
	{
		Exception pError = null;
		if (!UIRenrenorCamera.HasInstance())
		{
			dAction();
			RunFrame();
			return;
		}
		UIRenrenorCamera.GetInstance().StartCoroutine(RunInFrame(dAction, e => pError = e));
		RunFrame();
		if (pError != null)
		{
			throw new TargetInvocationException(pError);
		}
	}

	private static System.Collections.IEnumerator RunInFrame(Action dAction, Action<Exception> dFailed)
	{
		yield return null;
		try
		{
			dAction();
		}
		catch (TargetInvocationException e)
		{
			dFailed(e.InnerException);
		}
		catch (Exception e)
		{
			dFailed(e);
		}
	}

	private void TypeText(string sTarget, string sText)
	{
		string sType;
		string sMember;
		Component pTarget = FindTarget(sTarget, out sType, out sMember);
		object pMember = GetMember(pTarget, sMember);
		UIProgressBar pSlider = ComponentOf<UIProgressBar>(pMember);
		if (pSlider != null)
		{
			DragSlider(pSlider, sType + "." + sMember, sText);
			return;
		}
		UIInput pInput = ComponentOf<UIInput>(pMember);
		if (pInput == null)
		{
			throw new ArgumentException(sType + "." + sMember + " is not a text input");
		}
		if (!pInput.gameObject.activeInHierarchy)
		{
			throw new ArgumentException(sType + "." + sMember + " is hidden");
		}
		WaitForInput();

		pInput.isSelected = true;
		bool bChanged = pInput.value != sText;
		pInput.value = sText;
		if (!bChanged)
		{
			UIInput.current = pInput;
			try
			{
				EventDelegate.Execute(pInput.onChange);
			}
			finally
			{
				UIInput.current = null;
			}
		}
		pInput.Submit();
		RunFrame();
	}

	/// <summary>
	/// The slider's value follows the finger: its onChange runs with UIProgressBar.current set.
	/// </summary>
	private static void DragSlider(UIProgressBar pSlider, string sName, string sValue)
	{
		float fValue;
		if (!float.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) || fValue < 0f || fValue > 1f)
		{
			throw new ArgumentException(sName + " takes a value from 0 to 1, not \"" + sValue + "\"");
		}
		if (!pSlider.gameObject.activeInHierarchy)
		{
			throw new ArgumentException(sName + " is hidden");
		}
		WaitForInput();
		pSlider.value = fValue;
		RunFrame();
	}

	private void HoldKey(string sKey, int iFrames)
	{
		KeyCode eKey;
		if (!Enum.TryParse(sKey, true, out eKey))
		{
			throw new ArgumentException("key: no KeyCode " + sKey);
		}
		Input.SetKey(eKey, true);
		RunFrames(iFrames);
		Input.SetKey(eKey, false);
		RunFrame();
	}

	private void HoldTouch(int iFrames)
	{
		Vector2 vCentre = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		Input.SetTouch(true, vCentre);
		RunFrames(iFrames);
		Input.SetTouch(false, vCentre);
		RunFrame();
	}

	#endregion
	#region Targets

	/// <summary>
	/// "Type.member": the open panel of that type (top first), else a live active component of it.
	/// </summary>
	private static Component FindTarget(string sTarget, out string sType, out string sMember)
	{
		int iDot = sTarget.LastIndexOf('.');
		if (iDot <= 0 || iDot == sTarget.Length - 1)
		{
			throw new ArgumentException("expected Type.member, got \"" + sTarget + "\"");
		}
		sType = sTarget.Substring(0, iDot);
		sMember = sTarget.Substring(iDot + 1);

		string sTypeName = sType;
		foreach (UIRenrenorPanel pPanel in ScreenPrinter.GetOpenPanels())
		{
			if (IsOfType(pPanel.GetType(), sTypeName))
			{
				return pPanel;
			}
		}
		foreach (Type pType in FindTypes(sTypeName))
		{
			foreach (UnityEngine.Object pObject in UnityEngine.Object.FindObjectsOfType(pType))
			{
				Component pComponent = pObject as Component;
				Behaviour pBehaviour = pObject as Behaviour;
				if (pComponent != null && pComponent.gameObject.activeInHierarchy && (pBehaviour == null || pBehaviour.enabled))
				{
					return pComponent;
				}
			}
		}
		throw new ArgumentException("no open " + sType + " (screen lists what is open)");
	}

	/// <summary>
	/// The list item of that type named or labelled sName on the open panels, top one first, or on
	/// the older scenes' current screen.
	/// </summary>
	private static Component FindItem(string sType, string sName)
	{
		Component pItem = FindItemOrNull(sType, sName);
		if (pItem == null)
		{
			throw new ArgumentException("no " + sType + " named or labelled \"" + sName + "\" on the open panels");
		}
		return pItem;
	}

	private static Component FindItemOrNull(string sType, string sName)
	{
		Type[] vTypes = FindTypes(sType).ToArray();
		foreach (Transform tRoot in ScreenPrinter.GetOpenRoots())
		{
			Component pItem = FindNamed(tRoot, sName, c => vTypes.Any(t => t.IsInstanceOfType(c)));
			if (pItem != null)
			{
				return pItem;
			}
		}
		return null;
	}

	/// <summary>
	/// The active enabled behaviour under tRoot that dIs accepts, whose object is named sName or has
	/// an active label under it that reads sName.
	/// </summary>
	private static Component FindNamed(Transform tRoot, string sName, Func<Component, bool> dIs)
	{
		if (tRoot == null)
		{
			return null;
		}
		foreach (MonoBehaviour pItem in tRoot.GetComponentsInChildren<MonoBehaviour>(false))
		{
			if (pItem.enabled && dIs(pItem) && (string.Equals(pItem.name, sName, StringComparison.OrdinalIgnoreCase)
				|| pItem.GetComponentsInChildren<UILabel>(false).Any(l => string.Equals((l.text ?? "").Trim(), sName, StringComparison.OrdinalIgnoreCase))))
			{
				return pItem;
			}
		}
		return null;
	}

	private static bool IsOfType(Type pType, string sName)
	{
		for (; pType != null; pType = pType.BaseType)
		{
			if (pType.Name == sName || pType.FullName == sName)
			{
				return true;
			}
		}
		return false;
	}

	private static IEnumerable<Type> FindTypes(string sName)
	{
		foreach (Assembly pAssembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type[] vTypes;
			try
			{
				vTypes = pAssembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				vTypes = e.Types.Where(t => t != null).ToArray();
			}
			foreach (Type pType in vTypes)
			{
				if ((pType.Name == sName || pType.FullName == sName) && typeof(Component).IsAssignableFrom(pType))
				{
					yield return pType;
				}
			}
		}
	}

	/// <summary>
	/// A field or property of the target, private serialized ones included.
	/// </summary>
	private static object ParseArgument(Component pTarget, Type pType, string sArgument)
	{
		if (typeof(Component).IsAssignableFrom(pType))
		{
			foreach (Component pItem in pTarget.GetComponentsInChildren(pType, false))
			{
				if (string.Equals(pItem.name, sArgument, StringComparison.OrdinalIgnoreCase)
					|| pItem.GetComponentsInChildren<UILabel>(false).Any(l => string.Equals((l.text ?? "").Trim(), sArgument, StringComparison.OrdinalIgnoreCase)))
				{
					return pItem;
				}
			}
			throw new ArgumentException("no " + pType.Name + " named or labelled \"" + sArgument + "\" under " + pTarget.GetType().Name);
		}
		if (pType.IsEnum)
		{
			return Enum.Parse(pType, sArgument, true);
		}
		try
		{
			return Convert.ChangeType(sArgument, pType, CultureInfo.InvariantCulture);
		}
		catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
		{
			throw new ArgumentException("\"" + sArgument + "\" is not a " + pType.Name);
		}
	}

	private static object GetMember(Component pTarget, string sMember)
	{
		for (Type pType = pTarget.GetType(); pType != null; pType = pType.BaseType)
		{
			FieldInfo pField = pType.GetField(sMember, MEMBER_FLAGS);
			if (pField != null)
			{
				return pField.GetValue(pTarget);
			}
			PropertyInfo pProperty = pType.GetProperty(sMember, MEMBER_FLAGS);
			if (pProperty != null && pProperty.GetIndexParameters().Length == 0 && pProperty.CanRead)
			{
				return pProperty.GetValue(pTarget);
			}
		}
		throw new ArgumentException(pTarget.GetType().Name + " has no method or field " + sMember);
	}

	private static T ComponentOf<T>(object pValue) where T : Component
	{
		T pComponent = pValue as T;
		if (pComponent != null)
		{
			return pComponent;
		}
		Component pOther = pValue as Component;
		if (pOther != null)
		{
			return pOther.GetComponent<T>();
		}
		GameObject goValue = pValue as GameObject;
		return goValue != null ? goValue.GetComponent<T>() : null;
	}

	/// <summary>
	/// NGUI drops touches while the UI camera's input is locked (a panel animating): a tap waits
	/// for the lock to go, as a player would.
	/// </summary>
	private static void WaitForInput()
	{
		int iFrames = (int)(UNLOCK_WAIT_SECONDS / EngineHost.FixedStep);
		for (int i = 0; i < iFrames && IsInputLocked() && !EngineHost.IsQuitting; i++)
		{
			RunFrame();
		}
		if (IsInputLocked())
		{
			throw new ArgumentException("input stays locked");
		}
	}

	private static bool IsInputLocked()
	{
		return UIRenrenorCamera.HasInstance() && UIRenrenorCamera.GetInstance().IsInputLocked();
	}

	private static string Argument(string[] vWords, int iIndex)
	{
		if (vWords.Length <= iIndex)
		{
			throw new ArgumentException(vWords[0] + ": missing argument");
		}
		return vWords[iIndex];
	}

	private static long ParseLong(string sValue)
	{
		long lValue;
		if (!long.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
		{
			throw new ArgumentException("not a whole number: " + sValue);
		}
		return lValue;
	}

	private static int ParseCount(string sCount)
	{
		int iCount;
		if (!int.TryParse(sCount, NumberStyles.Integer, CultureInfo.InvariantCulture, out iCount) || iCount < 0)
		{
			throw new ArgumentException("not a number of frames: " + sCount);
		}
		return iCount;
	}

	#endregion
}
