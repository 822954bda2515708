/*
 * Holds a record with a game-object name. Setting any other record type converts it, keeping the
 * type and sharing its Position array, but leaving the name null.
 */
using UnityEngine;

public class PickupDataGOReferenceBehaviour : BasePickupDataBehaviour
{
	public override PickupData InstanceData
	{
		get { return this.m_PickupData; }
		set
		{
			if (value is PickupDataWithGOReference)
			{
				this.m_PickupData = (PickupDataWithGOReference)value;
            }
			else
			{
				this.m_PickupData			= new PickupDataWithGOReference();
				this.m_PickupData.Position	= value.Position;
				this.m_PickupData.ObjectType= value.ObjectType;
			}
        }
    }

	public override PickupData ExtractFromObject()
	{
		// The cast holds because this record's Clone returns its own type.
		PickupDataWithGOReference outObj	= (PickupDataWithGOReference)base.ExtractFromObject();
		outObj.PositionV3					= this.transform.localPosition;

		return outObj;
	}

	[SerializeField]
	private PickupDataWithGOReference m_PickupData;
}
