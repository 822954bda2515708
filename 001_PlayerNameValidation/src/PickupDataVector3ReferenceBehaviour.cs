/*
 * Holds a record with an extra vector value. Setting another record type converts it, keeping the
 * type and sharing its Position array, while Vector3Value keeps its default zeros.
 */
using UnityEngine;

public class PickupDataVector3ReferenceBehaviour : BasePickupDataBehaviour
{
	public override PickupData InstanceData
	{
		get { return this.m_PickupData; }
		set
		{
			if (value is PickupDataWithVector3Reference)
			{
				this.m_PickupData			= (PickupDataWithVector3Reference)value;
			}
			else
			{
				this.m_PickupData			= new PickupDataWithVector3Reference();
				this.m_PickupData.Position	= value.Position;
				this.m_PickupData.ObjectType= value.ObjectType;
			}
        }
    }

	public override PickupData ExtractFromObject()
	{
		// The cast is safe because this record's Clone returns its own subtype.
		PickupDataWithVector3Reference outObj= (PickupDataWithVector3Reference)base.ExtractFromObject();
		outObj.PositionV3					 = this.transform.localPosition;

		return outObj;
	}

	[SerializeField]
	private PickupDataWithVector3Reference m_PickupData;
}
