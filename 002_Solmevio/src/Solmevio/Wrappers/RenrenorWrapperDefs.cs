/*
 * Build-wide constants for the native wrappers; because they are const, their values are fixed at
 * build time, so other assemblies see a change only after they are rebuilt.
 */
namespace Solmevio.Wrappers
{
    public static class RenrenorWrapperDefs
    {
        public const bool DEBUG_ENABLED = false;
        public const string ANDROID_CLASS_PATH = "com.solmeviogames.Solmevio";
        public const string CONNECTOR_OBJ_NAME = "Connector";
        public const string RENRENOR_DEBUG_TAG = "UniDroidActivity";
        public const string RENRENOR_DEBUG_MESSAGE_TAG = "Message";
        public const int RENRENOR_GAMECENTER_TIMEOUT_TIME = 300;
    }
}
