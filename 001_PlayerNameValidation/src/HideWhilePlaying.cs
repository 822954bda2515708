using UnityEngine;

/// <summary>
/// Disables a renderer while playing, useful for hiding ex the texture
/// used for creating a nice layout - which though doesn't get exported in the
/// final build.
/// </summary>
[ExecuteInEditMode]
public class HideWhilePlaying : MonoBehaviour
{
    public void Awake()
    {
        // Objects tagged EditorOnly are left out of player builds. The deactivation covers play
        // mode in the editor.
        gameObject.tag = "EditorOnly";
        if (Application.isPlaying)
        {
            gameObject.SetActive(false);
        }else
        {
        }
    }
}
