/*
 * An empty MonoBehaviour that adds no behaviour to its GameObject.
 */
using UnityEngine;
using Solmevio.Trigger;


public class ModPortal : MonoBehaviour
{

}
