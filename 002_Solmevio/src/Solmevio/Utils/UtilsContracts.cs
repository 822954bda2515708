/*
 * Small contracts for Unity components; IAutoReference's lower-case gameObject and name match
 * Component's own properties, so a MonoBehaviour meets them without extra code.
 */
using UnityEngine;

namespace Solmevio.Utils
{
    public interface IAutoReference
    {
        GameObject gameObject { get; }

        string name { get; }

        void EditorOnScanStart(bool bInverse);

        void EditorOnScan(bool bInverse);
    }

    internal interface IRenrenorOnOff
    {
        void SetStatus(bool bIsOn);

        bool IsEnabled();
    }

    public interface IPausable
    {
        void InitializePausable();

        bool IsExecuting();
    }
}
