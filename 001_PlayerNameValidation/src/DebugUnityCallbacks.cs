/*
 * Logs each Unity lifecycle callback of its GameObject, passing the object cached in Start as
 * context, so messages before Start, such as the first OnEnable, carry none.
 */
using UnityEngine;

public class DebugUnityCallbacks : MonoBehaviour 
{
	#region Methods
	private GameObject m_pGO;
	
	void Start() 
	{
		m_pGO = this.gameObject;
		Debug.Log("Start", m_pGO);
	}
	
	void OnDestroy() 
	{
		Debug.Log("OnDestroy", m_pGO);
	}
	
	void OnEnable() 
	{
		Debug.Log("OnEnable", m_pGO);
	}
	
	void OnDisable() 
	{
		Debug.Log("OnDisable", m_pGO);
	}
	
	void OnApplicationPause(bool bPaused) 
	{
		Debug.Log("OnDisable: " + bPaused, m_pGO);
	}
	
	#endregion Methods
}
