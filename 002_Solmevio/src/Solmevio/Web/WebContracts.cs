/*
 * Contracts for web access. IObjectToLoad describes one download, with hooks for its start,
 * result, error and applied value, plus its load state, loader and attempt count.
 * IRenrenorAsynchronousWebServer keeps a list of server configs, sends requests and passes each
 * request and its response to RenrenorWebRequestCallback handlers. ISerializableWWW converts
 * objects to and from bytes.
 */
using UnityEngine;

namespace Solmevio.Web
{
    /// <summary>
    /// The values equal the standard HTTP status codes, so a numeric status can be cast straight to
    /// this enum.
    /// </summary>
    public enum HttpErrorCode
    {
        InternalError = 500,
        BadGateway = 502,
        ServiceUnavailable = 503,
    }

    public interface IObjectToLoad
    {
        object GetTarget();

        string m_sUrl { get; set; }

        UtilityWWW.Callback m_Callback { get; set; }

        UtilityWWW.ADD_RESULT StartDownload();

        bool CancelDownload();

        bool bUseCache { get; }

        object GetWWWValue(WWW wwwObject);

        bool IsLoadable();

        void OnLoadStart();

        void OnLoadDone(object obj);

        void OnLoadError(string sError);

        void ApplyContentValue(object value);

        bool IsValidValue(object value);

        UtilityWWW.LOAD_STATE GetLoadState();

        void SetLoader(Downloader loader);

        Downloader GetLoader();

        int GetAttemptCount();
    }

    public interface IRenrenorAsynchronousWebServer
    {
        void StopAllRequests();

        void StopRequest(string sAct);

        RenrenorWebRequest CallWebServer(RenrenorWebRequestData pData, params RenrenorWebRequestCallback[] pCallbacks);

        void ClearServers();

        void AddServer(RenrenorServerConfig pServer);

        void Init(RenrenorWebServerConfig pConfig);

        bool TestServer(RenrenorWebRequestCallback pCallback = null);

        void SetCallbacks(string sCallbackName, RenrenorWebRequestCallback pCallback);

        bool IsReady();
    }

    public interface ISerializableWWW
    {
        byte[] ToBytes(object pTarget);

        object ParseBytes(byte[] vBytes);
    }

    public enum RenrenorWSStandardCallback
    {
        OnRetry = 0,
        OnShowLoadScreen = 1,
        OnCloseLoadScreen = 2,
        OnRequestFinish = 3,
        OnTestServer = 4,
    }

    public delegate void RenrenorWebRequestCallback(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse);

    /// <summary>
    /// Each member is a separate bit, so codes can be combined: Success is 2 | 8 = 10. With no
    /// [Flags] attribute, a combination like Passed | Retry (18) has no name. Test single bits with
    /// &amp;, since == Success is false once any other bit is set.
    /// </summary>
    public enum RenrenorWebRequestResponseCode
    {
        Undefined = 0,
        Passed = 2,
        NotPassed = 4,
        Completed = 8,
        Retry = 16,
        Error = 32,
        Created = 64,
        FatalError = 128,

        /// <summary>
        /// A finished call that passed.
        /// </summary>
        Success = Passed | Completed,
    }
}
