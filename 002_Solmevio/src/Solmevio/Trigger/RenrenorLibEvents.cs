/*
 * Defines string names for library events: Facebook implementation, initialization, restore,
 * login, logout and invite, plus application pause and focus, save restore, achievements, Game
 * Center authentication and the back button.
 */
using UnityEngine;
using Solmevio.Trigger;

namespace Solmevio.Trigger
{
	/// <summary>
	/// Holds only constants and has no instance state.
	/// </summary>
	public class RenrenorLibEvents
	{
		public const string ON_FACEBOOK_IMPLEMENTATION_SET = "OKTLIB_ON_FB_IMPL_SET";
		public const string ON_FACEBOOK_INITIALIZED = "OKTLIB_ON_FB_INIT";
		public const string ON_FACEBOOK_RESTORED = "OKTLIB_ON_FB_RESTORED";
		public const string ON_FACEBOOK_LOGIN = "OKTLIB_ON_FB_LOGIN";
		public const string ON_FACEBOOK_LOGOUT = "OKTLIB_ON_FB_LOGOUT";
		public const string ON_APPLICATION_PAUSED = "OKTLIB_ON_APP_PAUSED";
		public const string ON_APPLICATION_FOCUS = "OKTLIB_ON_APP_FOCUS";
		public const string ON_SAVE_RESTORED = "OKTLIB_ON_SAVE_RESTORED";
		public const string ON_ACHIEVEMENTS_INITIALIZED = "OKTLIB_ON_ACHIEVEMENTS_INITIALIZED";
		public const string ON_ACHIEVEMENT_UNLOCKED = "OKTLIB_ON_ACHIEVEMENT_UNLOCKED";
		public const string ON_GAME_CENTER_AUTHENTICATED = "OKTLIB_ON_GAME_CENTER_AUTHENTICATED";
		public const string ON_BACK_BUTTON_PRESSED = "OKTLIB_ONBACK_BUTTON_PRESSED";
		public const string ON_FACEBOOK_INVITE = "OKTLIB_ON_FACEBOOK_INVITE";
	}
}
