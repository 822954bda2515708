// Stand-in for the Unity engine: UnityEngine.Component (attached to a GameObject; forwards the GetComponent
// family, tags and messages to it). The engine's lifecycle state of a component lives here too.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_pGameObject;
		// Lifecycle: Awake was called; OnEnable was called (and no OnDisable since); Start was called.
		internal bool m_bAwoken;
		internal bool m_bOn;
		internal bool m_bStarted;

		public GameObject gameObject
		{
			get { return m_pGameObject; }
		}

		public Transform transform
		{
			get { return m_pGameObject == null ? null : m_pGameObject.m_pTransform; }
		}

		public string tag
		{
			get { return m_pGameObject.tag; }
			set { m_pGameObject.tag = value; }
		}

		/// <summary>
		/// With no GameObject the component keeps its own name, and SetName below stores it there;
		/// in Unity a component always has a GameObject, and its name is always that object's name.
		/// </summary>
		internal override string GetName()
		{
			return m_pGameObject == null ? base.GetName() : m_pGameObject.name;
		}

		internal override void SetName(string sName)
		{
			if (m_pGameObject == null)
				base.SetName(sName);
			else
				m_pGameObject.name = sName;
		}

		// Whether the component wants to be on when its object is active (Behaviour.enabled).
		internal virtual bool IsEnabledForLifecycle
		{
			get { return true; }
		}

		public bool CompareTag(string tag)
		{
			return m_pGameObject.CompareTag(tag);
		}

		#region GetComponent

		public Component GetComponent(Type type)
		{
			return m_pGameObject.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return m_pGameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_pGameObject.GetComponents<T>();
		}

		public Component GetComponentInChildren(Type t)
		{
			return m_pGameObject.GetComponentInChildren(t);
		}

		public T GetComponentInChildren<T>()
		{
			return m_pGameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return m_pGameObject.GetComponentInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type t)
		{
			return m_pGameObject.GetComponentsInChildren(t);
		}

		public Component[] GetComponentsInChildren(Type t, bool includeInactive)
		{
			return m_pGameObject.GetComponentsInChildren(t, includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_pGameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_pGameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public Component GetComponentInParent(Type t)
		{
			return m_pGameObject.GetComponentInParent(t);
		}

		public T GetComponentInParent<T>()
		{
			return m_pGameObject.GetComponentInParent<T>();
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName)
		{
			m_pGameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_pGameObject.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_pGameObject.SendMessage(methodName, value, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			m_pGameObject.SendMessageUpwards(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			m_pGameObject.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_pGameObject.BroadcastMessage(methodName, options);
		}

		#endregion
	}
}
