using System.Collections.Generic;

/// <summary>
/// Legacy message box of the old menus, shown through the pooled GenericPopup: the first button is the
/// confirm button and the second the cancel button. A button's action runs once the popup has closed.
/// With buttons, the popup closes only through them.
/// </summary>
public static class Popup
{
	public class Button
	{
		public readonly string m_sText;
		public readonly System.Action m_delOnClick;

		public Button(string sText, System.Action delOnClick)
		{
			m_sText = sText;
			m_delOnClick = delOnClick;
		}
	}

	public static void ShowMessage(string sTitle, string sMessage, List<Button> vButtons)
	{
		if (GenericPopup.GetGenericPopupPool() == null)
		{
			return;
		}

		GenericPopup pPopup = GenericPopup.Spawn();
		Button pConfirm = vButtons != null && vButtons.Count > 0 ? vButtons[0] : null;
		Button pCancel = vButtons != null && vButtons.Count > 1 ? vButtons[1] : null;

		pPopup.SetTitle(sTitle);
		pPopup.SetDescription(sMessage);
		pPopup.SetLabelConfirm(pConfirm != null ? pConfirm.m_sText : null, pConfirm != null ? pConfirm.m_delOnClick : null);
		pPopup.SetLabelCancel(pCancel != null ? pCancel.m_sText : null, pCancel != null ? pCancel.m_delOnClick : null);
		pPopup.SetCloseButtonVisible(pConfirm == null);
		pPopup.Open();
	}
}
