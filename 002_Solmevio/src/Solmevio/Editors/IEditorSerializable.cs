/*
 * Editor hook; ContextMenu lists SerializeInEditor in the component's context menu.
 */
using UnityEngine;
namespace Solmevio.Editors
{
	public interface IEditorSerializable
	{
		[ContextMenu("SerializeInEditor")]
		void SerializeInEditor();
	}
}
