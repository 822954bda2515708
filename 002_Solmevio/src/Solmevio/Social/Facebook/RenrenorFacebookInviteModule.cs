/*
 * Sends invite requests through the owning RenrenorFacebook's request module and passes the result
 * on to a caller callback. Both Invite overloads store an optional callback in one shared slot.
 * OnInvite calls it once and empties the slot, so only the most recently supplied callback is
 * held.
 */
using System;
using System.Collections.Generic;
using Solmevio.SDK;

namespace Solmevio.Social.Facebook
{
	/// <summary>
	/// RenrenorFacebook invite module.
	/// This controls the invites process.
	/// </summary>
	public class RenrenorFacebookInviteModule
	{
		//-----------------------------------------------------------------------------------
		public struct ModuleConfig
		{
			public bool RewardableInvitesEnabled;
			public bool UseLocalSave;

			public ModuleConfig( bool bRewardEnabled, bool bUseLocalSave )
			{
				RewardableInvitesEnabled = bRewardEnabled;
				UseLocalSave = bUseLocalSave;
			}
		}
			
		protected IFBImplementation m_pFBImpl;
		protected RenrenorFacebook m_pRenrenorFacebook;

		protected ModuleConfig m_Config;

		/// <summary>
		/// Single pending callback. A second Invite with a callback before the first result
		/// replaces it, and one with null leaves the earlier callback in place.
		/// </summary>
		private Action<string, string[]> m_delOnSendObject = null;

		//-----------------------------------------------------------------------------------
		public RenrenorFacebookInviteModule( RenrenorFacebook pRenrenorFacebook )
		{
			m_pRenrenorFacebook = pRenrenorFacebook;
			// The implementation is read once here, so the owner must already provide it when this
			// module is built.
			m_pFBImpl = pRenrenorFacebook.GetFBImplementation();

			m_Config = new ModuleConfig(false, false);
		}

		//-----------------------------------------------------------------------------------
		public void Setup( bool bRewardableInvitesEnabled, bool bUseLocalSave )
		{
			// m_Config is a field, so setting its members changes the stored struct in place.
			m_Config.RewardableInvitesEnabled = bRewardableInvitesEnabled;
			m_Config.UseLocalSave = bUseLocalSave;
		}

		//-----------------------------------------------------------------------------------
		/// <summary>
		/// Invite the specified people with a FB IDs vector.
		/// </summary>
		//-----------------------------------------------------------------------------------
		public void Invite(string sMessage, string sObjectId, string[] vFacebookIds, Action<string, string[]> delOnSendObject = null)
		{
			if (delOnSendObject != null)
				m_delOnSendObject = delOnSendObject;

			m_pRenrenorFacebook.GetRequestModule ().SendRequest (Types.RenrenorFBRequestType.Invite, sMessage, sObjectId, vFacebookIds, OnInvite);
		}

		//-----------------------------------------------------------------------------------
		/// <summary>
		/// Invite people selected by the given filters.
		/// </summary>
		//-----------------------------------------------------------------------------------
		public void Invite(string sMessage, string sObjectId, List<object> lFilters, Action<string, string[]> delOnSendObject = null)
		{
			if (delOnSendObject != null)
				m_delOnSendObject = delOnSendObject;
			
			m_pRenrenorFacebook.GetRequestModule ().SendRequest ( Types.RenrenorFBRequestType.Invite, sMessage, sObjectId, lFilters, OnInvite);
		}

		public void OnInvite(string sRequestId, string[] vFbIds)
		{
			if (m_delOnSendObject != null)
			{
				m_delOnSendObject (sRequestId, vFbIds);
				// Clearing after the call means a later OnInvite without a new Invite callback
				// does nothing.
				m_delOnSendObject = null;
			}
		}
	}
}
