/*
 * Plain enums for analytics event kinds, build kinds, request verbs, request categories and
 * platforms; None shares Any's value 0, so the two compare equal.
 */
namespace Solmevio.Types
{
    public enum AnalyticsEventTypes
    {
        EVENT = 0,
        EVENT_PARAM = 1,
    }

    public enum BuildType
    {
        DEV = 0,
        RELEASE = 1,
        DEBUG = 2,
        NIGHTLY = 3,
    }

    public enum RenrenorFBApiMethod
    {
        GET = 0,
        POST = 1,
        DELETE = 2,
    }

    public enum RenrenorFBRequestType
    {
        Any = 0,
        Default = 1,
        Sent = 2,
        AskFor = 3,
        Invite = 4,

        None = Any,
    }

    public enum Platform
    {
        Android = 0,
        iOS = 1,
    }
}
