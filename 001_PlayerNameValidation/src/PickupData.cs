/*
 * An XML-serializable record of a pickup's type and position. XmlInclude lets the serializer read
 * and write the three subtypes through this base type. Position is stored as a float array,
 * PositionV3 converts it to and from a Vector3, and Clone copies it into a new array through that
 * conversion.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

[Serializable]
[XmlInclude(typeof(PickupDataWithGOReference))]
[XmlInclude(typeof(PickupDataWithVector3Reference))]
[XmlInclude(typeof(PickupDataWithArrayV3Reference))]
public class PickupData
{
    [XmlAttribute("InteractionType")]
    public string     ObjectType;

    [XmlAttribute("Position")]
    public Single[]   Position 		= {0.001f, 0.0f, 0.0f};

    [XmlIgnore]
    public Vector3    PositionV3
    {
        get  { return( new Vector3( this.Position[0], this.Position[1], this.Position[2])); }

        set  { this.Position = new float[] {value.x, value.y, value.z}; }
    }

    public PickupData() {  }
    public PickupData(String pObjectsType, Vector3 pPosition)
    {
        this.ObjectType     = pObjectsType;
        this.Position       = new Single[]{ pPosition.x, pPosition.y, pPosition.z};
    }

    public virtual PickupData Clone()
    {
        return new PickupData( this.ObjectType, this.PositionV3);
	}

	public override string ToString()
	{
		// Yields text such as ObjectType[Coin] Position[(1.0, 2.0, 0.0)].
		return "ObjectType[" + this.ObjectType + "] Position[" + this.PositionV3 + "]";
    }
}
