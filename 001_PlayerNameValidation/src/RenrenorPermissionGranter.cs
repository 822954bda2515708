/*
 * Asks the Android plugin to grant one permission and passes the yes-or-no answer to
 * PermissionRequestCallback. The first GrantPermission call creates the receiving GameObject if
 * none exists and looks up the Java class and current activity; later calls reuse them.
 */
using UnityEngine;
/// <summary>
/// Bridge to an Android Java plugin; results come back as a message to
/// permissionRequestCallbackInternal on the object named RenrenorPermissionGranter.
/// </summary>
public class RenrenorPermissionGranter: MonoBehaviour 
{
	public enum AndroidPermission
	{
		WRITE_EXTERNAL_STORAGE,
		READ_EXTERNAL_STORAGE,
		READ_PHONE_STATE,
		ACCESS_FINE_LOCATION,
		READ_CONTACTS,
		GET_ACCOUNTS
	};

	private const string WRITE_EXTERNAL_STORAGE = "WRITE_EXTERNAL_STORAGE";
	
	private const string PERMISSION_GRANTED = "PERMISSION_GRANTED";
	private const string PERMISSION_DENIED = "PERMISSION_DENIED";
	private const string RENRENOR_PERMISSION_GRANTER = "RenrenorPermissionGranter" ;

	private static RenrenorPermissionGranter instance ;
	private static bool initialized ;
	/// <summary>
	/// Holds a single listener, which must be assigned before calling GrantPermission; if it is
	/// null when the answer arrives, the answer is dropped.
	/// </summary>
	public static System.Action<bool> PermissionRequestCallback = null ;

	private static AndroidJavaClass RenrenorPermissionGranterClass;
	private static AndroidJavaObject activity;
	

	public static void GrantPermission( AndroidPermission permission, 
	                                    string sPackageName,
										int iShowMotivationRightAway,
	                                    string sButtonLabel,
	                                    string sText )
	{	
		if( !initialized ){
			initialize();
		}
		// The enum is sent as its ordinal, from WRITE_EXTERNAL_STORAGE as 0 up to GET_ACCOUNTS as
		// 5, so reordering the enum changes what the plugin receives.
		RenrenorPermissionGranterClass.CallStatic( "grantPermission", activity, sPackageName, (int) permission,iShowMotivationRightAway, sButtonLabel, sText );
	}

	public void Awake()
	{
		instance = this;
		DontDestroyOnLoad( gameObject );
		// The fixed name lets the plugin's message reach this object.
		if (this.name != RENRENOR_PERMISSION_GRANTER) {
			this.name = RENRENOR_PERMISSION_GRANTER;	
		}
	}

	private static void initialize()
	{
		if( instance == null ){
			GameObject newInstance = new GameObject();
			instance = newInstance.AddComponent<RenrenorPermissionGranter>();
			newInstance.name = RENRENOR_PERMISSION_GRANTER;
		}
		RenrenorPermissionGranterClass = new AndroidJavaClass( "com.solmeviogames.unityplugins.RenrenorPermissionGranter" );
		AndroidJavaClass playerClass =  new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		activity = playerClass.GetStatic<AndroidJavaObject> ( "currentActivity" );
		// Set last, so a throw while building the handles leaves it false and the next call tries
		// again.
		initialized = true;
	}

	private void permissionRequestCallbackInternal( string message )
	{
		// Only the exact PERMISSION_GRANTED string counts as granted; any other message, including
		// PERMISSION_DENIED, gives false.
		bool result = message == PERMISSION_GRANTED;
		if( PermissionRequestCallback != null ){
			PermissionRequestCallback( result );
		}
	}
}
