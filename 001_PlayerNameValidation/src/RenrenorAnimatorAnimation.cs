/*
 * Base class that plays Animator triggers by name. Subclasses list their trigger names in
 * RegisterAnimationEvents, which Awake calls, and PlayAnimation clears every registered trigger
 * before setting the requested one. Unknown or empty names, or a missing animator, log an error
 * and change nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenrenorAnimatorAnimation : MonoBehaviour 
{
	[SerializeField]
	protected Animator m_Animator;

	private Dictionary<string, int> m_AnimatorEventHash;

	public Dictionary<string, int> AnimatorEventHash 
	{
		get 
		{
			if (m_AnimatorEventHash == null)
			{
				m_AnimatorEventHash = new Dictionary<string, int> ();
			}
			return m_AnimatorEventHash;
		}
	}
	
	protected virtual void Awake()
	{
		// Subclasses overriding Awake must call base.Awake, or no names are registered and every
		// PlayAnimation call logs an error.
		RegisterAnimationEvents ();
	}

	protected virtual void RegisterAnimationEvents ()
	{

	}
	
	protected void AddToHash(params string[] sNames) 
	{
		foreach (var v in sNames) 
		{
			AnimatorEventHash.Add(v, Animator.StringToHash(v));
		}
	}
	
	public string HashToName(int iHashValue)
	{
		foreach(var i in AnimatorEventHash)
		{
			if(i.Value == iHashValue)
			{
				return i.Key;
			}
		}

		return string.Empty;
	}
	
	protected void ResetHashes()
	{
		if (m_Animator == null) 
		{
			return;
		}
		// A stale unconsumed trigger would otherwise fire its transition after the new one.
		foreach(var val in AnimatorEventHash)
		{
			if(val.Value != 0)
				m_Animator.ResetTrigger(val.Value);
		}
	}

	public virtual void PlayAnimation(string sAnimName)
	{
		if(!isActiveAndEnabled)
		{
			return;
		}

		if(m_Animator != null)
		{
			if (!string.IsNullOrEmpty(sAnimName)) 
			{
				if(!AnimatorEventHash.ContainsKey(sAnimName))
				{
					Debug.LogError("Does not contains in the hash[" + sAnimName + "]");
					return;
				}

				ResetHashes ();
					
				m_Animator.SetTrigger(AnimatorEventHash[sAnimName]);
			}
			else
			{
				Debug.LogError("Null animation name[" + sAnimName + "]");
			}
		}
		else
		{
			Debug.LogError("Invalid animation name[" + sAnimName + "]");
		}
	}
}
