using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Solmevio.JSON;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;
using UnityEngine;
using Object = System.Object;

namespace Solmevio.Web
{
    public class RenrenorWebRequest
    {
        /// <summary>
        /// Parameters added so far, keyed by name. LoadForm rebuilds the WWW form from this on
        /// every CreateRequest, and FromJson does not change it.
        /// </summary>
        private Dictionary<string, string> m_pFormData = new Dictionary<string, string>();

        public RenrenorWebRequestResponse m_RequestResponse;
        protected RenrenorWebRequestData m_RequestData;

        protected WWWForm m_pForm;
        private WWW m_pWWW;

        /// <summary>
        /// Parameter values joined with no keys or separators, in the order they were added. For
        /// example, a=1 then b=x gives "1x".
        /// </summary>
        protected String m_sRequestRaw;
        protected RenrenorWebRequestCallback[] m_pCallbacks;

        private int m_iRetryCount = 0;

        /// <summary>
        /// Time.time when the object was constructed. MayShowLoading measures from here, and
        /// retries do not reset it.
        /// </summary>
        private float m_fTime = 0;

        protected bool m_bShowingLoading;

        protected Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        protected bool m_bExpired = false;

        protected IEnumerator m_pRequestRoutine;

        /// <summary>
        /// Set only by CreateRequest, so it is null before the first call. Dump uses it in the file
        /// name.
        /// </summary>
        private string m_sId;

        /// <summary>
        /// lParams may be null or empty, in which case no parameters are added. A duplicate key
        /// cannot occur here because the source is itself a dictionary.
        /// </summary>
        public RenrenorWebRequest(RenrenorWebRequestData pRequestData, RenrenorWebRequestCallback[] pCallbacks)
        {
            m_RequestData = pRequestData;
            m_pCallbacks = pCallbacks;

            m_pForm = new WWWForm();
            m_sRequestRaw = String.Empty;

            AddParameters(pRequestData.lParams);

            m_iRetryCount = 0;
            m_fTime = Time.time;
            m_bExpired = false;
        }

        public WWW WWW
        {
            get { return m_pWWW; }
            set { m_pWWW = value; }
        }

        public Dictionary<string, string> FormData
        {
            get { return m_pFormData; }
        }

        public WWWForm Form
        {
            get { return m_pForm; }
        }

        public string RequestRaw
        {
            get { return m_sRequestRaw; }
        }

        public string GetId()
        {
            return this.m_sId;
        }

        public RenrenorWebRequestData RequestData
        {
            get { return m_RequestData; }
        }

        public RenrenorWebRequestResponse RequestResponse
        {
            get { return m_RequestResponse; }
            set { m_RequestResponse = value; }
        }

        public Int32 RetryCount
        {
            get { return m_iRetryCount; }
        }

        public bool ShowingLoading
        {
            get { return m_bShowingLoading; }
            set { m_bShowingLoading = value; }
        }

        public bool Expired
        {
            get { return m_bExpired; }
            set { m_bExpired = value; }
        }

        public void AddHeader(string sParam, string sValue)
        {
            m_Headers[sParam] = sValue;
        }

        public void AddParameter(string sParam, string sValue)
        {
            // Dictionary.Add throws ArgumentException on a duplicate name. The raw string is
            // appended only after Add succeeds, so a failed call leaves it unchanged.
            m_pFormData.Add(sParam, sValue);
            m_sRequestRaw += sValue;
        }

        public void AddParameters(Dictionary<string, string> lParameters)
        {
            if (lParameters != null && lParameters.Count > 0)
            {
                foreach (KeyValuePair<string, string> pair in lParameters)
                {
                    AddParameter(pair.Key, pair.Value);
                }
            }
        }

        public void SetSignature(string sSig)
        {
            m_RequestData.sSignature = sSig;
        }

        void LoadForm()
        {
            // A retry builds the request again, so the form starts empty each time.
            m_pForm = new WWWForm();
            foreach (KeyValuePair<string, string> pair in m_pFormData)
            {
                Form.AddField(pair.Key, pair.Value);
            }
        }

        public void CreateRequest(RenrenorServerConfig pServer)
        {
            // Log has an empty body, so this call has no effect.
            Log("CreateRequest: " + pServer.GetUrl(m_RequestData.sAct), 1);

            // The id is the current UTC tick count. Two requests created within the same tick get
            // the same id and therefore the same Dump file name.
            m_sId = DateTime.UtcNow.Ticks.ToString();

            // Created is combined into the existing code through Add rather than replacing it. A
            // code set earlier, such as NotPassed from CreateFailureRequest, therefore stays in
            // it.
            m_RequestResponse.ResultCode = m_RequestResponse.ResultCode.Add(RenrenorWebRequestResponseCode.Created);
            m_RequestResponse.sAct = m_RequestData.sAct;
            m_RequestResponse.fTime = Time.time;

            LoadForm();
            AddHeader("Content-Type", "application/x-www-form-urlencoded");

            // With no form bytes, WWW issues a GET and m_Headers is not passed. Otherwise it posts
            // the form bytes along with the headers, which include the Content-Type set above.
            if (m_pForm.data.Length == 0)
            {
                m_pWWW = new WWW(pServer.GetUrl(m_RequestData.sAct));
            }
            else
            {
                m_pWWW = new WWW(pServer.GetUrl(m_RequestData.sAct), m_pForm.data, m_Headers);
            }
        }

        public void PrepareToRetry()
        {
            // The count starts at 0 and is never reset. Each call uses up one attempt in
            // CanAutoRetry.
            m_iRetryCount++;

            m_RequestResponse.ResultCode = RenrenorWebRequestResponseCode.Retry;
        }

        public bool CanAutoRetry()
        {
            // Retrying needs auto-retry enabled, attempts left and no fatal error. With
            // iMaxAttempt 3, the check passes while RetryCount is 0, 1 or 2 and fails after the
            // third PrepareToRetry.
            if (m_RequestData.bAutoRetry && RetryCount < m_RequestData.iMaxAttempt && m_RequestResponse.IsFatalError() == false)
            {
                return true;
            }
            return false;
        }

        public void SetResponse(RenrenorWebRequestResponse pResponse)
        {
            // The incoming code is combined with the current one through Add, and the response
            // text is overwritten.
            m_RequestResponse.ResultCode = m_RequestResponse.ResultCode.Add(pResponse.ResultCode);
            m_RequestResponse.sResponse = pResponse.sResponse;

        }

        public void Callback()
        {
            if (m_pCallbacks != null)
            {
                // Every non-null callback is called in array order with the same request data and
                // response object.
                foreach (RenrenorWebRequestCallback pCallback in m_pCallbacks)
                {
                    if (pCallback != null)
                    {
                        pCallback(m_RequestData, m_RequestResponse);
                    }
                }
            }
        }

        public bool MayShowLoading(float fTolerance = 0.2f)
        {
            // If the request was constructed at time 10.0 and it is now 10.3, the elapsed 0.3
            // exceeds 0.2 and the method returns true. Exactly 0.2 returns false.
            float fElapsedTime = Time.time - m_fTime;
            Debug.Log("fElapsedTime :" + fElapsedTime);
            if (fElapsedTime > fTolerance)
            {
                return true;
            }
            return false;
        }

        public void SetRequestRoutine(IEnumerator pRequestRoutine)
        {
            this.m_pRequestRoutine = pRequestRoutine;
        }
        public IEnumerator GetRequestRoutine()
        {
            return this.m_pRequestRoutine;
        }

        /** In case of a server call should be dumped :
         * 
         *  {
         *    "request" : {
         *        "act" : "feed/randomized",
         *        "sig" : "...",
         *        "raw" : "raw...",
         *        "params" : { ... }
         *    },
         *    "response" : {
         *        "response" : "{...}",
         *        "resultcode" : "NotPassed"
         *    }
         *   }
         * 
         * If only a request has to be dumped than just remove the response :D
         * 
         */
        public string ToJson()
        {
            Hashtable request = new Hashtable();
            Hashtable requestInner = new Hashtable();
            requestInner.Add("act", m_RequestData.sAct);
            requestInner.Add("sig", m_RequestData.sSignature);
            requestInner.Add("raw", m_sRequestRaw);

            // The params come from the request data's lParams, not from m_pFormData, so parameters
            // added later through AddParameter are not written here.
            if (m_RequestData.lParams != null)
            {
                requestInner.Add("params", m_RequestData.lParams.ToHashtable());
            }

            request.Add("request", requestInner);

            // The response section is written only once Completed() holds. Before that, the JSON
            // carries the request section alone.
            if (m_RequestResponse.Completed())
            {
                Hashtable responseInner = new Hashtable();

                responseInner.Add("response", m_RequestResponse.sResponse);
                responseInner.Add("resultcode", m_RequestResponse.ResultCode.ToString());
                request.Add("response", responseInner);
            }

            return MiniJSON.JsonEncode(request);
        }

        public void FromJson(string sJson)
        {
            JsonObjectHelper helper = new JsonObjectHelper(sJson);
            if (helper.IsInitialized())
            {
                Hashtable requestInner = helper.GetHastable("request");
                Hashtable responseInner = helper.GetHastable("response");

                if (requestInner != null)
                {
                    JsonObjectHelper requestHelper = new JsonObjectHelper(requestInner);

                    // A missing sig, act or raw becomes null, overwriting the current value.
                    // Params are replaced only when present, and m_pFormData is left untouched.
                    m_RequestData.sSignature = requestHelper.GetString("sig", null);
                    m_RequestData.sAct = requestHelper.GetString("act", null);
                    m_sRequestRaw = requestHelper.GetString("raw", null);

                    if (requestHelper.GetHastable("params") != null)
                    {

                        Dictionary<string, string> keys = RenrenorGeneralUtility.HashtabletoDictionary<string, string>(requestHelper.GetHastable("params"));
                        m_RequestData.lParams = new Dictionary<string, string>();
                        foreach (var i in keys)
                        {
                            // Each key and value is turned into a string with ToString before it
                            // is stored.
                            m_RequestData.lParams.Add(i.Key.ToString(), i.Value.ToString());
                        }
                    }

                }

                if (responseInner != null)
                {
                    JsonObjectHelper responseHelper = new JsonObjectHelper(responseInner);

                    // The result code is read as ToJson writes it, a name or a number. If the key is
                    // absent it becomes -1 cast to the enum.
                    m_RequestResponse.ResultCode = (RenrenorWebRequestResponseCode)Enum.Parse(typeof(RenrenorWebRequestResponseCode), responseHelper.GetString("resultcode", "-1"));
                    m_RequestResponse.sResponse = responseHelper.GetString("response", null);
                    Debug.Log("Response Loaded: " + m_RequestResponse.sResponse);
                }
            }
        }

        public void LoadRequestFromFile(string sFileName)
        {
            // The file text goes straight to FromJson. Text that JsonObjectHelper cannot parse
            // leaves the request unchanged.
            string sValue = FileUtility.LoadFile(sFileName);
            FromJson(sValue);
        }

        public static RenrenorWebRequest CreateFailureRequest(RenrenorWebRequestData pRequestData, params RenrenorWebRequestCallback[] pCallbacks)
        {

            RenrenorWebRequest req = new RenrenorWebRequest(pRequestData, pCallbacks);
            RenrenorWebRequestResponse rp = req.RequestResponse;
            // The NotPassed code is combined into the new request's response, and the modified
            // copy is assigned back through the property.
            rp.ResultCode = rp.ResultCode.Add(RenrenorWebRequestResponseCode.NotPassed);
            req.RequestResponse = rp;

            return req;

        }

        public void Dump()
        {
            string requestJSON = ToJson();
            // The file is named from the action and the id that CreateRequest sets.
            string file = "Request." + m_RequestData.sAct + "." + m_sId + ".json";
            FileUtility.SaveFile(file, requestJSON);

            string indexFile = "requestlist.json";
            string json = FileUtility.LoadFile(indexFile);
            Hashtable newList = new Hashtable();
            // A null load result is taken to mean no index exists yet, so a new list is started
            // with just this file.
            if (json == null)
            {
                ArrayList newArray = new ArrayList();
                newArray.Add(file);
                newList.Add("list", newArray);
            }
            else
            {
                JsonObjectHelper helper = new JsonObjectHelper(json);
                if (helper.IsInitialized())
                {
                    // Otherwise the file name is appended to the stored "list" array before the
                    // index is saved again.
                    ArrayList list = helper.ToArray("list");
                    list.Add(file);
                    newList.Add("list", list);
                }
            }

            FileUtility.SaveFile(indexFile, MiniJSON.JsonEncode(newList));
        }

        public void Log(string msg, int level = 1)
        {

        }

    }
}
