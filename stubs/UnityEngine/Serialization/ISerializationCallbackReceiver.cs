// Stand-in for the Unity engine: UnityEngine.ISerializationCallbackReceiver, called by the serializer
// (JsonUtility) just before an object's fields are written and just after they are read.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}
}
