/*
 * Extends the pickup record with named vectors, which are hidden in the inspector. Clone copies
 * the type and shares the same Position array, but it leaves Vector3List null.
 */
using System;
using UnityEngine;

[Serializable]
public class PickupDataWithArrayV3Reference : PickupData
{
    [HideInInspector]
    public KeyVector[] Vector3List;
	
	public override PickupData Clone()
	{
		return new PickupDataWithArrayV3Reference()
		{
			ObjectType = ObjectType,
			Position = Position
        };
	}

    [Serializable]
    public class KeyVector
    {
        public String m_Key;
        public Vector3 m_Vector3;

        public KeyVector()
        { }

        public KeyVector(String sKey, Vector3 vVector3)
        {
            this.m_Key = sKey;
            this.m_Vector3 = vVector3;
        }
    }
}
