/*
 * Abstract MonoBehaviour base that gives empty overridable scan hooks and hands its own gameObject
 * and name to IAutoReference through explicit interface members.
 */
using UnityEngine;

namespace Solmevio.Utils
{
	public abstract class AutoReferenceMonoBehaviour : MonoBehaviour, IAutoReference
	{
		public virtual void EditorOnScanStart(bool bInverse)
		{

		}

		public virtual void EditorOnScan(bool bInverse)
		{

		}

		GameObject IAutoReference.gameObject
		{
			get
			{
				return gameObject;
			}
		}

		string IAutoReference.name
		{
			get
			{
				return name;
			}
		}
	}//class

}//namespace
