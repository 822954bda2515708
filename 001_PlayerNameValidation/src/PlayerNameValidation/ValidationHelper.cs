using System;
using System.Collections.Generic;
using System.Reflection;
using Solmevio.Patterns;

namespace PlayerNameValidation
{
	/// <summary>
	/// Runs the name validators (every concrete BaseValidation of the game, in declaration order) on
	/// a new name.
	/// </summary>
	public static class ValidationHelper
	{
		private static Type[] m_vValidatorTypes;

		/// <summary>
		/// A new instance of every validator whose type is not in vExcept.
		/// </summary>
		public static BaseValidation[] GetAllValidatorsExcept(Type[] vExcept)
		{
			List<BaseValidation> lValidators = new List<BaseValidation>();
			foreach (Type pType in GetValidatorTypes())
			{
				if (vExcept == null || Array.IndexOf(vExcept, pType) < 0)
				{
					lValidators.Add((BaseValidation)Activator.CreateInstance(pType));
				}
			}
			return lValidators.ToArray();
		}

		/// <summary>
		/// The first validator the name fails for the local player, or null when it passes them all.
		/// </summary>
		public static BaseValidation ValidateName(string sName)
		{
			return ValidateName(SingletonComponent<Profile>.GetInstance().ProfileData, sName, GetAllValidatorsExcept(null));
		}

		/// <summary>
		/// The first of the validators that the name fails for that player, or null.
		/// </summary>
		public static BaseValidation ValidateName(ProfileData pPlayer, string sName, BaseValidation[] vValidators)
		{
			foreach (BaseValidation pValidation in vValidators)
			{
				pValidation.m_pPlayerSource = pPlayer;
				pValidation.m_sNewName = sName ?? string.Empty;
				if (!pValidation.IsValid())
				{
					return pValidation;
				}
			}
			return null;
		}

		private static Type[] GetValidatorTypes()
		{
			if (m_vValidatorTypes == null)
			{
				List<Type> lTypes = new List<Type>();
				foreach (Type pType in typeof(BaseValidation).Assembly.GetTypes())
				{
					if (pType.IsSubclassOf(typeof(BaseValidation)) && !pType.IsAbstract)
					{
						lTypes.Add(pType);
					}
				}
				lTypes.Sort((Type pA, Type pB) => pA.MetadataToken.CompareTo(pB.MetadataToken));
				m_vValidatorTypes = lTypes.ToArray();
			}
			return m_vValidatorTypes;
		}
	}
}
