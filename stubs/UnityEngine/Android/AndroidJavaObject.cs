// Stand-in for the Unity engine: UnityEngine.AndroidJavaObject. The desktop player has no Java VM, so it
// answers as a player that is not on a device: fields and methods give default values (null, "" for a
// string, 0) and do nothing. One plug-in call acts as a device without runtime permissions (Android
// before 6.0) would: the permission granter answers at once, through a message to its Unity object, that
// the permission is granted.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private const string PERMISSION_GRANTER_CLASS = "com.solmeviogames.unityplugins.RenrenorPermissionGranter";
		private const string PERMISSION_GRANTER_OBJECT = "RenrenorPermissionGranter";
		private const string PERMISSION_GRANTER_CALLBACK = "permissionRequestCallbackInternal";
		private const string PERMISSION_GRANTED = "PERMISSION_GRANTED";

		private readonly string m_sClassName;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_sClassName = className;
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return NoValue<ReturnType>();
		}

		public void CallStatic(string methodName, params object[] args)
		{
			if (m_sClassName == PERMISSION_GRANTER_CLASS && methodName == "grantPermission")
				UnitySendMessage(PERMISSION_GRANTER_OBJECT, PERMISSION_GRANTER_CALLBACK, PERMISSION_GRANTED);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return NoValue<FieldType>();
		}

		public void Dispose()
		{
		}

		private static T NoValue<T>()
		{
			return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
		}

		// What a Java plug-in's UnityPlayer.UnitySendMessage does: a message to the named active object.
		private static void UnitySendMessage(string sObjectName, string sMethodName, string sMessage)
		{
			GameObject pTarget = GameObject.Find(sObjectName);
			if (pTarget != null)
				pTarget.SendMessage(sMethodName, sMessage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
