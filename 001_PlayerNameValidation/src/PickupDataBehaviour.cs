/*
 * Holds a plain PickupData. ExecuteInEditMode makes the base Update's position rounding also run
 * in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PickupDataBehaviour : BasePickupDataBehaviour
{
    public override PickupData InstanceData
    {
        get { return this.m_PickupData; }
        set { this.m_PickupData = value; }
	}

	public override PickupData ExtractFromObject()
	{
		PickupData outObj= base.ExtractFromObject();
		outObj.PositionV3= this.transform.localPosition;

		return outObj;
	}

	[SerializeField]
    private PickupData m_PickupData;

}
