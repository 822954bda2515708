using System;
using System.Reflection;

namespace Solmevio.Utils.Extensions.Reflection
{
	/// <summary>
	/// Binds a method to a target as a typed delegate; the method must match the delegate's
	/// signature, else ArgumentException.
	/// </summary>
	public static class MethodInfoExtensions
	{
		public static Action<T1, T2> CreateActionDelegate<T1, T2>(this MethodInfo pMethod, object pTarget)
		{
			return (Action<T1, T2>)CreateDelegate(pMethod, typeof(Action<T1, T2>), pTarget);
		}

		public static Action<T1, T2, T3> CreateActionDelegate<T1, T2, T3>(this MethodInfo pMethod, object pTarget)
		{
			return (Action<T1, T2, T3>)CreateDelegate(pMethod, typeof(Action<T1, T2, T3>), pTarget);
		}

		public static Func<T, TResult> CreateFuncDelegate<T, TResult>(this MethodInfo pMethod, object pTarget)
		{
			return (Func<T, TResult>)CreateDelegate(pMethod, typeof(Func<T, TResult>), pTarget);
		}

		private static Delegate CreateDelegate(MethodInfo pMethod, Type pDelegateType, object pTarget)
		{
			return pMethod.IsStatic ? Delegate.CreateDelegate(pDelegateType, pMethod) : Delegate.CreateDelegate(pDelegateType, pTarget, pMethod);
		}
	}
}
