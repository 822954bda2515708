/*
 * Adds a game-object name, written as an XML attribute. Clone copies it and shares the Position
 * array.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class PickupDataWithGOReference : PickupData
{
	[XmlAttribute("GameObjectName")]
	public String GameObjectName;

	public override PickupData Clone()
	{
		return new PickupDataWithGOReference()
		{
			ObjectType	   = ObjectType,
			Position	   = Position,
			GameObjectName = GameObjectName
		};
	}
}
