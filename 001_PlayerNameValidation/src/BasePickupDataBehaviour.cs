/*
 * Serves as the base for components that carry a pickup's data record. ExtractFromObject clones
 * that record and stamps in the object's current local position. Every frame, Update snaps the
 * world X and Y to one decimal place.
 */
using UnityEngine;

public abstract class BasePickupDataBehaviour : MonoBehaviour
{
	public Transform		CachedTransform	  { get { if (this._cachedTransform == null)	{ this._cachedTransform  = this.transform; }	return this._cachedTransform ;	} }


	public abstract PickupData InstanceData { get; set; }

	protected Transform		_cachedTransform;
	
	private string sLastObjType;

	/// <summary>
	/// Uses the clone that the subtype's record produces, so subclasses can safely cast the result
	/// to their own record type.
	/// </summary>
	public virtual PickupData ExtractFromObject()
	{
		PickupData outObj		= this.InstanceData.Clone();
		outObj.PositionV3		= this.transform.localPosition;

		return outObj;
	}

	/// <summary>
	/// Z is left untouched. Math.Round with no mode rounds midpoints to even, so for example 3.46
	/// becomes 3.5 and 2.25 becomes 2.2.
	/// </summary>
	private void Update()
	{
		Vector3 pos = CachedTransform.position;
		pos.x = (float)System.Math.Round(pos.x, 1);
		pos.y = (float)System.Math.Round(pos.y, 1);

		CachedTransform.position = pos;
	}
}
