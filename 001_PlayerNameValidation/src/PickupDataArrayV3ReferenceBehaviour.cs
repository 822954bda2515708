/*
 * Holds a record with a list of named vectors and mirrors it onto a SpringBehaviour on the same
 * object. Setting a matching record applies its vectors to the spring. Extracting reads the spring
 * back into a fresh list.
 */
using System;
using UnityEngine;

public class PickupDataArrayV3ReferenceBehaviour : BasePickupDataBehaviour
{
	public override PickupData InstanceData
	{
		get { return this.m_PickupData; }
		set
		{
			// Entries 0 to 2 become the reach, bezier start and bezier finish local positions, and
			// entry 3's X becomes the time. Any exception while applying them is logged and not
			// rethrown.
			if (value is PickupDataWithArrayV3Reference)
			{
				this.m_PickupData = (PickupDataWithArrayV3Reference)value;
				SpringBehaviour sprBe = GetComponent<SpringBehaviour>();
				if (sprBe != null && m_PickupData.Vector3List != null && m_PickupData.Vector3List.Length >= 3)
				{
					try
					{
						sprBe.m_ReachPosition.localPosition 		= m_PickupData.Vector3List[0].m_Vector3;
						sprBe.m_BezierStartPosition.localPosition 	= m_PickupData.Vector3List[1].m_Vector3;
						sprBe.m_BezierFinishPosition.localPosition 	= m_PickupData.Vector3List[2].m_Vector3;
						sprBe.m_Time								= m_PickupData.Vector3List[3].m_Vector3.x;
					}
					catch (Exception e)
					{
						Debug.LogError("noooo... " + e.Message);
					}
				}
			}
			else
			{
				// Any other record type is converted. The new record shares the source's Position
				// array, and its Vector3List stays null.
				this.m_PickupData			= new PickupDataWithArrayV3Reference();
				this.m_PickupData.Position	= value.Position;
				this.m_PickupData.ObjectType= value.ObjectType;
			}
		}
    }

	public override PickupData ExtractFromObject()
	{
		// The cast holds because this record's Clone returns its own type. That Clone does not
		// copy Vector3List, so the list is rebuilt from the spring when one exists and is
		// otherwise left null.
		PickupDataWithArrayV3Reference outObj	= (PickupDataWithArrayV3Reference)base.ExtractFromObject();

		SpringBehaviour sprBe = GetComponent<SpringBehaviour>();
		if (sprBe)
		{
			outObj.PositionV3 = this.transform.localPosition;
			// The order matches the indices the setter reads: reach, bezier start, bezier finish,
			// then time stored in X.
			outObj.Vector3List = new[]
				{
					new PickupDataWithArrayV3Reference.KeyVector("Reach",		  sprBe.m_ReachPosition.localPosition),
					new PickupDataWithArrayV3Reference.KeyVector("BezierStart",   sprBe.m_BezierStartPosition.localPosition),
					new PickupDataWithArrayV3Reference.KeyVector("BezierFinish",  sprBe.m_BezierFinishPosition.localPosition),
					new PickupDataWithArrayV3Reference.KeyVector("Time",		  new Vector3(sprBe.m_Time, 0, 0))
				};
		}
		return outObj;
	}

	[SerializeField]
	private PickupDataWithArrayV3Reference m_PickupData;
}
