/*
 * Adds a three-float vector, written as an XML attribute, with a Vector3 view that replaces the
 * array when set. Clone shares both arrays with the source.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class PickupDataWithVector3Reference : PickupData
{
    [XmlAttribute("Vector3Value")]
    public float[]    Vector3Value  = new float[3];

    [XmlIgnore]
    public UnityEngine.Vector3    Vector3ValueV3
    {
         get  { return( new UnityEngine.Vector3( this.Vector3Value[0], this.Vector3Value[1], this.Vector3Value[2])); }

         set  { this.Vector3Value= new float[] {value.x, value.y, value.z}; }
    }

	public override PickupData Clone()
	{
		return new PickupDataWithVector3Reference()
		{
			ObjectType = ObjectType,
			Position = Position,
			Vector3Value = Vector3Value
		};
	}
}
