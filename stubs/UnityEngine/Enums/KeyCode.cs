// Stand-in for the Unity engine: UnityEngine.KeyCode (the keys the code and the Host use, with Unity's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Space = 32,
		Plus = 43,
		Minus = 45,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		T = 116,
		Y = 121,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		UpArrow = 273
	}
}
