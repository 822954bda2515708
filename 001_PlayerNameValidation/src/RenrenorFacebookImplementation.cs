/*
 * Implements IFBImplementation on top of the Facebook Unity SDK's static FB class. Awake attaches
 * it to the RenrenorFacebook component on the same GameObject, which routes calls here. Each
 * public call forwards to FB with a lambda. The lambda hands the SDK result to a private handler,
 * which unpacks raw text, error, texture or cancel flag and calls the caller's callback only if
 * one was given. The access token from a successful login is cached here to supply UserId. Login
 * and logout both clear it.
 */
using Facebook.Unity;

using Solmevio.Social.Facebook;
using Solmevio.Types;
using Solmevio.Utils.Extensions;

using System;
using System.Collections.Generic;

using UnityEngine;

public class RenrenorFacebookImplementation : MonoBehaviour, IFBImplementation
{
    private const string DEBUG_TITLE = "[IFBImplementation]: ";

    /// <summary>
    /// Registers itself with a sibling RenrenorFacebook component on the same GameObject; without one,
    /// nothing routes calls here and only a warning is logged.
    /// </summary>
    protected virtual void Awake()
    {
        RenrenorFacebook pFacebook = GetComponent<RenrenorFacebook>();
        if(pFacebook != null)
        {
            pFacebook.SetFBImplementation(this);
        }
        else
        {
            Debug.LogWarning(DEBUG_TITLE + "Could not set Facebook Implementation!");
        }
    }

    public bool IsInitialized
    {
        get
        {
            return FB.IsInitialized;
        }
    }

    public bool IsLoggedIn
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    /// <summary>
    /// Set only by a successful login, and cleared when a login starts and on logout.
    /// </summary>
    private AccessToken m_pAccessToken;

    /// <summary>
    /// Returns an empty string whenever no token is cached, including before login and after a
    /// failed or cancelled login.
    /// </summary>
    public string UserId
    {
        get
        {
            if(m_pAccessToken != null)
            {
                return m_pAccessToken.UserId;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public void ActivateApp()
    {
        FB.ActivateApp();
    }

    // API CALLS
    public void API(string endpoint, RenrenorFBApiMethod method, Action<Texture2D, string> callback, WWWForm wwwform = null)
    {
        // A form, when given, is sent as the request body. Otherwise the null cast selects the
        // FB.API overload that takes a dictionary.
        if(wwwform != null)
        {
            FB.API(endpoint, ParseToHttpMethod(method), (pGraphResult) =>
            {
                HandleGraphResultDelegate(pGraphResult, callback);
            }, wwwform);
        }
        else
        {
            FB.API(endpoint, ParseToHttpMethod(method), (pGraphResult) =>
            {
                HandleGraphResultDelegate(pGraphResult, callback);
            }, (IDictionary<string, string>)null);
        }
    }

    /// <summary>
    /// Same as the texture overload except that the callback receives the raw response text instead
    /// of the result's texture.
    /// </summary>
    public void API(string endpoint, RenrenorFBApiMethod method, Action<string, string> callback, WWWForm wwwform = null)
    {
        if(wwwform != null)
        {
            FB.API(endpoint, ParseToHttpMethod(method), (pGraphResult) =>
            {
                HandleGraphResultDelegate(pGraphResult, callback);
            }, wwwform);
        }
        else
        {
            FB.API(endpoint, ParseToHttpMethod(method), (pGraphResult) =>
            {
                HandleGraphResultDelegate(pGraphResult, callback);
            }, (IDictionary<string, string>)null);
        }
    }

    /// <summary>
    /// The callback runs on success and on failure alike, so callers must check the error string
    /// themselves.
    /// </summary>
    private void HandleGraphResultDelegate(IGraphResult pGraphResult, Action<string, string> pCallback)
    {
        string sRawResult = pGraphResult.RawResult;
        string sError = pGraphResult.Error;

        if(pCallback != null)
        {
            pCallback(sRawResult, sError);
        }
    }

    private void HandleGraphResultDelegate(IGraphResult pGraphResult, Action<Texture2D, string> pCallback)
    {
        Texture2D pTexture = pGraphResult.Texture;
        string sError = pGraphResult.Error;

        if(pCallback != null)
        {
            pCallback(pTexture, sError);
        }
    }

    /// <summary>
    /// Any value other than DELETE or GET is sent as POST.
    /// </summary>
    private HttpMethod ParseToHttpMethod(RenrenorFBApiMethod eMethod)
    {
        switch(eMethod)
        {
            case RenrenorFBApiMethod.DELETE:
                return HttpMethod.DELETE;
            case RenrenorFBApiMethod.GET:
                return HttpMethod.GET;
            default:
                return HttpMethod.POST;
        }
    }

    // APP REQUEST CALLS
    public void AppRequest(string message, string actionType, string objectId, string[] to, string data = "", string title = "", Action<string, string> callback = null)
    {
        // The action type arrives as text and is converted to OGActionType with the ParseEnum
        // extension before the call.
        FB.AppRequest(message, ParseActionType(actionType), objectId, to, data, title, (pAppRequestResult) =>
        {
            HandleAppRequestDelegate(pAppRequestResult, callback);
        });
    }

    public void AppRequest(string message, string[] to = null, List<object> filters = null,
   string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<string, string> callback = null)
    {
        // Overload without an action type: recipients are limited by the to, filters, excludeIds
        // and maxRecipients arguments instead.
        FB.AppRequest(message, to, filters, excludeIds, maxRecipients, data, title, (pAppRequestResult) =>
        {
            HandleAppRequestDelegate(pAppRequestResult, callback);
        });
    }

    public void AppRequest(string message, string actionType, string objectId, List<object> filters = null,
                            string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<string, string> callback = null)
    {
        // Like the first overload, but with recipient filters in place of an explicit recipient
        // list.
        FB.AppRequest(message, ParseActionType(actionType), objectId, filters, excludeIds, maxRecipients, data, title, (pAppRequestResult) =>
        {
            HandleAppRequestDelegate(pAppRequestResult, callback);
        });
    }

    private void HandleAppRequestDelegate(IAppRequestResult pAppRequestResult, Action<string, string> pCallback)
    {
        string sRawResult = pAppRequestResult.RawResult;
        string sError = pAppRequestResult.Error;

        if(pCallback != null)
        {
            pCallback(sRawResult, sError);
        }
    }

    private OGActionType ParseActionType(string sActionType)
    {
        return sActionType.ParseEnum<OGActionType>();
    }

    // FEED
    public void Feed(string sContentUrl = "", string sContentTitle = "",
                      string sContentDescription = "", string sPictureUrl = "",
                      Action<bool, string, string> pCallback = null)
    {
        // Empty URL strings become null URIs. A malformed URL makes the Uri constructor throw,
        // which is caught and reported as not cancelled, with empty raw text and the exception
        // message.
        try
        {
            Uri pContentUri = null;
            if(!string.IsNullOrEmpty(sContentUrl))
            {
                pContentUri = new System.Uri(sContentUrl);
            }
            Uri pPictureUri = null;
            if(!string.IsNullOrEmpty(sPictureUrl))
            {
                pPictureUri = new Uri(sPictureUrl);
            }
            FB.ShareLink(pContentUri, sContentTitle, sContentDescription, pPictureUri, (pShareResult) =>
            {
                HandleShareDelegate(pShareResult, pCallback);
            });
        }
        catch(Exception e)
        {
            if(pCallback != null)
            {
                pCallback(false, string.Empty, e.Message);
            }
        }
    }

    private void HandleShareDelegate(IShareResult pShareResult, Action<bool, string, string> pCallback)
    {
        // Passes the SDK's cancel flag, raw result and error through unchanged.
        bool bCancelled = pShareResult.Cancelled;
        string sRawResult = pShareResult.RawResult;
        string sError = pShareResult.Error;

        if(pCallback != null)
        {
            pCallback(bCancelled, sRawResult, sError);
        }
    }

    // APP INVITE
    public void AppInvite(string sAppLinkUrl, string sAppImageUrl = "", Action<bool, string, string> pCallback = null)
    {
        try
        {
            // The link URL is required: an empty or null string makes the constructor throw, which
            // reaches the callback as (false, "", message). The image URL is optional and becomes
            // null when empty.
            Uri pAppLinkUri = new Uri(sAppLinkUrl);
            Uri pAppImageUri = null;
            if(!string.IsNullOrEmpty(sAppImageUrl))
            {
                pAppImageUri = new Uri(sAppImageUrl);
            }

            Facebook.Unity.FB.Mobile.AppInvite(pAppLinkUri, pAppImageUri, (pInviteResult) =>
            {
                HandleInviteResult(pInviteResult, pCallback);
            });
        }
        catch(Exception e)
        {
            if(pCallback != null)
            {
                pCallback(false, string.Empty, e.Message);
            }
        }
    }

    private void HandleInviteResult(IAppInviteResult pInviteResult, Action<bool, string, string> pCallback)
    {
        // Same unpacking as the share handler, for invite results.
        bool bCancelled = pInviteResult.Cancelled;
        string sRawResult = pInviteResult.RawResult;
        string sError = pInviteResult.Error;

        if(pCallback != null)
        {
            pCallback(bCancelled, sRawResult, sError);
        }
    }

    // INIT DELEGATES
    public void Init(Action onInitDelegate, Action<bool> onHideUnityDelegate = null, string authResponse = "")
    {
        // Both caller delegates are wrapped so that a null delegate is skipped instead of invoked.
        FB.Init(() =>
        {
            InitDelegate(onInitDelegate);
        },
        (onHideUnity) =>
        {
            HideUnityDelegate(onHideUnity, onHideUnityDelegate);
        }, authResponse);
    }

    private void InitDelegate(Action initDelegate)
    {
        if(initDelegate != null)
        {
            initDelegate();
        }
    }

    private void HideUnityDelegate(bool onHideUnity, Action<bool> onHideUnityDelegate)
    {
        if(onHideUnityDelegate != null)
        {
            onHideUnityDelegate(onHideUnity);
        }
    }

    // LOGIN DELEGATES
    public void Login(string permissions, Action<string, string> loginDelegate = null)
    {
        // Clearing the token first means a failed or cancelled login leaves UserId empty.
        m_pAccessToken = null;

        // Permissions are comma-separated with no trimming, so "email, public_profile" keeps the
        // space before the second name. If the exact entry "publish_actions" is present, the
        // publish login is used; otherwise the read login is used.
        List<string> lPermissions = new List<string>(permissions.Split(','));
        if(lPermissions.Contains("publish_actions"))
        {
            FB.LogInWithPublishPermissions(lPermissions, (pLoginResult) =>
            {
                HandleLoginResult(pLoginResult, loginDelegate);
            });
        }
        else
        {
            FB.LogInWithReadPermissions(lPermissions, (pLoginResult) =>
            {
                HandleLoginResult(pLoginResult, loginDelegate);
            });
        }
    }

    private void HandleLoginResult(ILoginResult pLoginResult, Action<string, string> pLoginDelegate)
    {
        // The token is stored only inside this check, so a login without a delegate never caches a
        // token.
        if(pLoginDelegate != null)
        {
            // If the user canceled, it has the error "User cancelled login" but the result shouldn't be null
            // because it's NOT an error, so we mock a result "Cancelled" just so it doesn't show up the error.

            if(pLoginResult.Cancelled == false)
            {
                // The token is kept only when there is no error and the SDK returned one. The
                // caller still gets the raw result and error either way.
                if(string.IsNullOrEmpty(pLoginResult.Error) && pLoginResult.AccessToken != null)
                {
                    m_pAccessToken = pLoginResult.AccessToken;
                }

                pLoginDelegate(pLoginResult.RawResult, pLoginResult.Error);
            }
            else
            {
                pLoginDelegate("Cancelled", pLoginResult.Error);
            }
        }
    }

    // LOGOUT
    public void Logout()
    {
        // The cached token is cleared before the SDK logout, so UserId is empty straight
        // afterwards.
        m_pAccessToken = null;
        FB.LogOut();
    }
}
