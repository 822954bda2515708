// Stand-in for the Unity engine: UnityEngine.GameObject (components, hierarchy activation, tags, Find and
// reflection-based SendMessage/BroadcastMessage).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_pTransform;
		internal readonly List<Component> m_lComponents = new List<Component>();
		internal bool m_bActiveSelf = true;
		// Meaningful on root objects: the scene the hierarchy lives in, and whether it is an asset (a prefab
		// kept out of every scene, which gets no Awake/Update).
		internal SceneData m_pScene;
		internal bool m_bAsset;
		private string m_sTag = "Untagged";
		private int m_iLayer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_pTransform = new Transform();
			m_pTransform.m_pGameObject = this;
			m_lComponents.Add(m_pTransform);
			m_pScene = SceneManager.CreationScene;
			EngineLoop.RegisterGameObject(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			if (components == null)
				return;
			foreach (Type pType in components)
				AddComponent(pType);
		}

		// A root object that is an asset from its birth: components added to it get no lifecycle calls.
		internal static GameObject CreateAsset(string sName)
		{
			GameObject pObject = new GameObject(sName);
			pObject.m_bAsset = true;
			pObject.m_pScene = null;
			return pObject;
		}

		#region Properties

		public Transform transform
		{
			get { return m_pTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return m_bActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return !m_bDestroyed && IsActiveInTree() && !Root().m_bAsset; }
		}

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public string tag
		{
			get { return m_sTag; }
			// Any string is taken as a tag, and null or empty becomes "Untagged", unlike Unity,
			// which accepts only tags defined in the project and raises an error for any other.
			set { m_sTag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer
		{
			get { return m_iLayer; }
			// Any int is stored as the layer in this stub, unlike Unity, which takes only 0 to 31
			// and logs an error for a layer outside that range.
			set { m_iLayer = value; }
		}

		public bool CompareTag(string tag)
		{
			// An undefined tag simply gives false here, unlike Unity, which reports an error when
			// asked to compare with a tag that is not defined.
			return m_sTag == tag;
		}

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value || m_bDestroyed)
				return;
			m_bActiveSelf = value;
			EngineLoop.SyncTree(this);
		}

		// Every activeSelf flag up to the root is set (the asset flag is not looked at).
		internal bool IsActiveInTree()
		{
			for (Transform pTransform = m_pTransform; pTransform != null; pTransform = pTransform.m_pParent)
			{
				if (!pTransform.m_pGameObject.m_bActiveSelf)
					return false;
			}
			return true;
		}

		internal GameObject Root()
		{
			Transform pTransform = m_pTransform;
			while (pTransform.m_pParent != null)
				pTransform = pTransform.m_pParent;
			return pTransform.m_pGameObject;
		}

		#endregion

		#region Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_bDestroyed)
				return null;
			return AddComponentInternal(componentType, true);
		}

		internal Component AddComponentInternal(Type pType, bool bFresh)
		{
			if (pType == null || !typeof(Component).IsAssignableFrom(pType) || pType.IsAbstract || pType.IsInterface)
			{
				Debug.LogError("AddComponent: '" + pType + "' is not a component type that can be added.");
				return null;
			}

			if (typeof(Transform).IsAssignableFrom(pType))
				return AddTransform(pType);

			if (bFresh)
			{
				// [RequireComponent] adds the required components first, as the editor and player do.
				foreach (System.Reflection.CustomAttributeData pAttribute in pType.GetCustomAttributesData())
				{
					if (pAttribute.AttributeType != typeof(RequireComponent))
						continue;
					foreach (System.Reflection.CustomAttributeTypedArgument pArgument in pAttribute.ConstructorArguments)
					{
						Type pRequired = pArgument.Value as Type;
						if (pRequired != null && pRequired != pType && GetComponent(pRequired) == null)
							AddComponentInternal(pRequired, true);
					}
				}
			}

			Component pComponent = (Component)Activator.CreateInstance(pType, true);
			pComponent.m_pGameObject = this;
			m_lComponents.Add(pComponent);
			if (bFresh)
				SerializedFields.FillDefaults(pComponent, 0);
			EngineLoop.RegisterComponent(pComponent);
			EngineLoop.Sync(pComponent);
			return pComponent;
		}

		// A RectTransform replaces the plain Transform in place (keeping the hierarchy and the local pose).
		private Component AddTransform(Type pType)
		{
			if (pType.IsInstanceOfType(m_pTransform))
				return m_pTransform;
			Transform pOld = m_pTransform;
			Transform pNew = (Transform)Activator.CreateInstance(pType, true);
			pNew.m_pGameObject = this;
			pNew.m_pParent = pOld.m_pParent;
			pNew.m_lChildren.AddRange(pOld.m_lChildren);
			foreach (Transform pChild in pNew.m_lChildren)
				pChild.m_pParent = pNew;
			if (pOld.m_pParent != null)
				pOld.m_pParent.m_lChildren[pOld.m_pParent.m_lChildren.IndexOf(pOld)] = pNew;
			pNew.m_vLocalPosition = pOld.m_vLocalPosition;
			pNew.m_qLocalRotation = pOld.m_qLocalRotation;
			pNew.m_vLocalScale = pOld.m_vLocalScale;
			m_lComponents[m_lComponents.IndexOf(pOld)] = pNew;
			m_pTransform = pNew;
			pOld.m_bDestroyed = true;
			return pNew;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component pComponent in m_lComponents)
			{
				if (!pComponent.m_bDestroyed && type.IsInstanceOfType(pComponent))
					return pComponent;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> lFound = new List<Component>();
			Collect(type, lFound, false);
			return lFound.ToArray();
		}

		public T[] GetComponents<T>()
		{
			return Cast<T>(GetComponents(typeof(T)));
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> lFound = new List<Component>();
			CollectInChildren(type, includeInactive, lFound, true);
			return lFound.Count > 0 ? lFound[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> lFound = new List<Component>();
			CollectInChildren(type, includeInactive, lFound, false);
			return lFound.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component GetComponentInParent(Type type)
		{
			Component[] aFound = GetComponentsInParent(type, false);
			return aFound.Length > 0 ? aFound[0] : null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> lFound = new List<Component>();
			for (Transform pTransform = m_pTransform; pTransform != null; pTransform = pTransform.m_pParent)
			{
				GameObject pObject = pTransform.m_pGameObject;
				if (includeInactive || pObject.IsActiveInTree())
					pObject.Collect(type, lFound, false);
			}
			return lFound.ToArray();
		}

		private bool Collect(Type pType, List<Component> lFound, bool bFirstOnly)
		{
			foreach (Component pComponent in m_lComponents)
			{
				if (!pComponent.m_bDestroyed && pType.IsInstanceOfType(pComponent))
				{
					lFound.Add(pComponent);
					if (bFirstOnly)
						return true;
				}
			}
			return false;
		}

		// Depth first: this object, then each child's subtree; inactive objects only when asked.
		private bool CollectInChildren(Type pType, bool bIncludeInactive, List<Component> lFound, bool bFirstOnly)
		{
			if (!bIncludeInactive && !IsActiveInTree())
				return false;
			if (Collect(pType, lFound, bFirstOnly) && bFirstOnly)
				return true;
			foreach (Transform pChild in m_pTransform.m_lChildren)
			{
				if (pChild.m_pGameObject.CollectInChildren(pType, bIncludeInactive, lFound, bFirstOnly) && bFirstOnly)
					return true;
			}
			return false;
		}

		internal static T[] Cast<T>(Component[] aComponents)
		{
			T[] aResult = new T[aComponents.Length];
			for (int i = 0; i < aComponents.Length; i++)
				aResult[i] = (T)(object)aComponents[i];
			return aResult;
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool bReceived = Send(methodName, value);
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool bReceived = false;
			for (Transform pTransform = m_pTransform; pTransform != null; pTransform = pTransform.m_pParent)
				bReceived |= pTransform.m_pGameObject.Send(methodName, value);
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!", this);
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			BroadcastMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool bReceived = Broadcast(methodName, parameter);
			if (!bReceived && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!", this);
		}

		private bool Broadcast(string sMethod, object pValue)
		{
			bool bReceived = Send(sMethod, pValue);
			foreach (Transform pChild in m_pTransform.m_lChildren.ToArray())
				bReceived |= pChild.m_pGameObject.Broadcast(sMethod, pValue);
			return bReceived;
		}

		// Calls the method on every script of this object (any access level); inactive objects get nothing.
		private bool Send(string sMethod, object pValue)
		{
			if (!activeInHierarchy)
				return false;
			bool bReceived = false;
			foreach (Component pComponent in m_lComponents.ToArray())
			{
				if (pComponent.m_bDestroyed || !(pComponent is MonoBehaviour))
					continue;
				if (Messages.Call(pComponent, sMethod, pValue, true, out object pResult))
					bReceived = true;
			}
			return bReceived;
		}

		#endregion

		#region Find

		// An active object by name, or by path ("Parent/Child", "/Root/Child" from a root).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			bool bFromRoot = name.StartsWith("/");
			string[] aParts = name.Trim('/').Split('/');
			foreach (GameObject pObject in EngineLoop.s_lGameObjects.ToArray())
			{
				if (pObject.m_bDestroyed || pObject.name != aParts[aParts.Length - 1] || !pObject.activeInHierarchy)
					continue;
				Transform pTransform = pObject.m_pTransform;
				bool bMatch = true;
				for (int i = aParts.Length - 2; i >= 0 && bMatch; i--)
				{
					pTransform = pTransform.m_pParent;
					bMatch = pTransform != null && pTransform.m_pGameObject.name == aParts[i];
				}
				if (bMatch && bFromRoot && pTransform.m_pParent != null)
					bMatch = false;
				if (bMatch)
					return pObject;
			}
			return null;
		}

		#endregion
	}
}
