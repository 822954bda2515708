/*
 * Exposes an inspector-serialized ConfigData through a plain get/set property.
 */
using UnityEngine;
using Solmevio.Patterns;

public class ConfigDataBehaviour : MonoBehaviour
{
    public ConfigData ConfigData
    {
        get { return this.m_ConfigData; }

        set { this.m_ConfigData = value; }
	}

    [SerializeField]
    private ConfigData m_ConfigData;
}
