// Stand-in for the NGUI plug-in: a callback a control calls (button click, value change, tween
// end...). It is either a delegate, or a MonoBehaviour and the name of its method (as wired in a
// scene), called by reflection; a method's arguments are read from the objects bound to them. Lists
// of them are run by Execute; one-shot entries are removed once run; an exception in one entry is
// logged and the others still run.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// An argument of the method, bound as in the inspector: a property of an object (e.g. an input's
	// value), read when the method runs.
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;

		public Parameter(UnityEngine.Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		public object value
		{
			get { return obj.GetType().GetProperty(field).GetValue(obj); }
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;

	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		Set(call);
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	// The method's arguments, one a parameter of the method.
	public Parameter[] parameters
	{
		get
		{
			if ((mParameters == null || mParameters.Length == 0) && mTarget != null)
			{
				MethodInfo method = FindMethod(mTarget.GetType(), mMethodName, -1);
				mParameters = new Parameter[method != null ? method.GetParameters().Length : 0];
			}
			return mParameters;
		}
	}

	public bool isValid
	{
		get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	void Set(Callback call)
	{
		mCachedCallback = call;
		if (call != null)
		{
			mTarget = call.Target as MonoBehaviour;
			mMethodName = call.Method.Name;
		}
		else
		{
			mTarget = null;
			mMethodName = null;
		}
	}

	void Set(MonoBehaviour target, string methodName)
	{
		mCachedCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	public bool Execute()
	{
		if (mParameters != null && mParameters.Length > 0)
		{
			return ExecuteWithParameters();
		}
		if (mCachedCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			MethodInfo method = FindMethod(mTarget.GetType(), mMethodName, 0);
			if (method == null)
			{
				Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType(), mTarget);
				return false;
			}
			mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method);
		}
		if (mCachedCallback == null)
		{
			return false;
		}
		// A target destroyed since it was wired is skipped.
		if (mTarget == null && !ReferenceEquals(mTarget, null))
		{
			return false;
		}
		mCachedCallback();
		return true;
	}

	bool ExecuteWithParameters()
	{
		MethodInfo method = mTarget != null ? FindMethod(mTarget.GetType(), mMethodName, mParameters.Length) : null;
		if (method == null)
		{
			return false;
		}
		method.Invoke(mTarget, Array.ConvertAll(mParameters, p => p.value));
		return true;
	}

	// The void method of that name with iParameters parameters (any number when -1).
	static MethodInfo FindMethod(Type type, string name, int iParameters)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name == name && method.ReturnType == typeof(void) && (iParameters < 0 || method.GetParameters().Length == iParameters))
				{
					return method;
				}
			}
		}
		return null;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return !isValid;
		}
		Callback call = obj as Callback;
		if (call != null)
		{
			return mCachedCallback != null ? mCachedCallback.Equals(call) : (ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name);
		}
		EventDelegate del = obj as EventDelegate;
		if (del != null)
		{
			if (mCachedCallback != null && del.mCachedCallback != null)
			{
				return mCachedCallback.Equals(del.mCachedCallback);
			}
			return ReferenceEquals(mTarget, del.mTarget) && mMethodName == del.mMethodName;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return (mMethodName ?? "").GetHashCode();
	}

	public override string ToString()
	{
		return mTarget != null ? mTarget.GetType() + "." + mMethodName : mMethodName ?? "[delegate]";
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex.InnerException ?? ex);
				}
				// The callback may have changed the list.
				if (i >= list.Count)
				{
					break;
				}
				if (list[i] != del)
				{
					continue;
				}
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				if (list[i] != null && list[i].isValid)
				{
					return true;
				}
			}
		}
		return false;
	}

	// Replaces the list's content with the one callback.
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	// Adds the callback unless the list already holds it.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			return null;
		}
		int iExisting = IndexOf(list, callback);
		if (iExisting >= 0)
		{
			return list[iExisting];
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		Add(list, ev, ev.oneShot);
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null || IndexOf(list, ev) >= 0)
		{
			return;
		}
		EventDelegate copy = ev.mCachedCallback != null ? new EventDelegate(ev.mCachedCallback) : new EventDelegate(ev.mTarget, ev.mMethodName);
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		return RemoveMatch(list, callback);
	}

	// Removes the first entry that Equals the callback or delegate.
	static bool RemoveMatch(List<EventDelegate> list, object match)
	{
		int i = list != null ? IndexOf(list, match) : -1;
		if (i < 0)
		{
			return false;
		}
		list.RemoveAt(i);
		return true;
	}

	// The index of the first entry that Equals the callback or delegate, or -1.
	static int IndexOf(List<EventDelegate> list, object match)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(match))
			{
				return i;
			}
		}
		return -1;
	}
}
