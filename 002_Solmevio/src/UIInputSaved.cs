using UnityEngine;

/// <summary>
/// UIInput that retains its last used value between games.
/// </summary>

public class UIInputSaved : UIInput
{
	// the rest of the features are provided by the base class
}
