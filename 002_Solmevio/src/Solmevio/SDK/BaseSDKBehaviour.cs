/*
 * Base component for an SDK wrapper. Initialize runs once, asks Validate, then calls either
 * OnInitialize or Disable. With the defaults, Validate returns false and Disable destroys this
 * component, so a subclass has to override Validate for OnInitialize to be called.
 */
using UnityEngine;
using System;
using Solmevio;

namespace Solmevio.SDK
{
	public class BaseSDKBehaviour : MonoBehaviour, IRenrenorSDK
	{
		private bool m_bInitialized = false;
		public BaseSDKBehaviour ()
		{
		}

		public virtual AvailableSDKs GetSdkType()
		{
			return AvailableSDKs.None;
		}

		public void Initialize() 
		{
			if(m_bInitialized == true) return;
			// Set before validating, so a failed or throwing setup is never retried.
			m_bInitialized = true;
			if(Validate() == false) 
			{
				Disable();
				return;
			}

			OnInitialize();
		}

		public virtual bool IsAvailable()
		{
			return true;
		}

		public virtual void Disable() 
		{
			Destroy (this);
		}

		public virtual bool Validate() 
		{
			return false;
		}

		public virtual void OnInitialize()
		{
			throw new NotImplementedException("You must implement this method either knowing that won't be used");
		}

		public virtual string DumpKeys()
		{
			return this.name + ".[" + this.GetType() + "] DumpKeys not implemented! ";
		}

		public virtual void OnQuit()
		{
		}

		public virtual void OnPause(bool bPause)
		{
		}
	}
}
