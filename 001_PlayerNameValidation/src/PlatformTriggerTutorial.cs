/*
 * Names itself in the editor after its tutorial parameter. When an object tagged Player enters, it
 * raises the tutorial platform event with that parameter.
 */
using UnityEngine;
using Solmevio.Trigger;

public class PlatformTriggerTutorial : MonoBehaviour 
{

    public string m_sTutorialParam;

    protected void OnValidate()
    {
        name = string.Format(this.GetType().Name + ": \"{0}\"", m_sTutorialParam);
    }

    protected void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnTutorialPlatformTrigger, new object[] { m_sTutorialParam });
        }
    }
}
