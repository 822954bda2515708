/*
 * Builds per-event lookup tables of game callbacks by reflecting over the methods that a concrete
 * subclass marks with the nested attributes, so the ad system can call game code by event name.
 * Initialize empties or creates the five dictionaries through Clear. It then scans the runtime
 * type's instance methods and turns each attributed method into a delegate stored under the
 * attribute's event name. Banner, non-rewarded and rewarded handlers are sorted by the attribute's
 * ad type, while preload handlers and filter functions have their own attributes. The Get methods
 * are the read side and need Initialize or Clear to have run, since before that the dictionaries
 * are null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Solmevio.AdSystem.Config;
using Solmevio.Utils.Extensions.Reflection;
using UnityEngine;


namespace Solmevio.AdSystem {
    /// <summary>
    /// Subclasses declare methods marked with the nested attributes; RenrenorAdSystem finds one
    /// instance in the scene with FindObjectOfType and calls Initialize on it.
    /// </summary>
    public abstract class RenrenorAdHandler : MonoBehaviour {
        /// <summary>
        /// Keyed by event name; each event gets at most one banner, non-rewarded, preload and
        /// rewarded handler, because registration uses Add.
        /// </summary>
        protected Dictionary<string, Action<string, bool>> m_dBannerHandlers;
        protected Dictionary<string, Action<string, RenrenorAdSystem.AdResult>> m_dNonRewardedHandlers;
        protected Dictionary<string, Action<bool, string>> m_dPreloadHandlers;
        protected Dictionary<string, Action<string, RenrenorAdSystem.AdResult, RewardInfo>> m_dRewardedHandlers;
        /// <summary>
        /// Unlike the single handlers, filters accumulate: every filter method registered for an
        /// event name is appended to that event's list in the order the scan met them.
        /// </summary>
        protected Dictionary<string, List<Func<AdEvent, bool>>> m_dAdFilterFunctions;

        /// <summary>
        /// Reuses existing dictionaries and creates missing ones, so afterwards all five are
        /// non-null and empty; Initialize relies on this before it adds entries.
        /// </summary>
        public virtual void Clear () {
            if (m_dAdFilterFunctions != null)
                m_dAdFilterFunctions.Clear ();
            else
                m_dAdFilterFunctions = new Dictionary<string, List<Func<AdEvent, bool>>> ();

            if (m_dBannerHandlers != null)
                m_dBannerHandlers.Clear ();
            else
                m_dBannerHandlers = new Dictionary<string, Action<string, bool>> ();

            if (m_dNonRewardedHandlers != null)
                m_dNonRewardedHandlers.Clear ();
            else
                m_dNonRewardedHandlers = new Dictionary<string, Action<string, RenrenorAdSystem.AdResult>> ();

            if (m_dPreloadHandlers != null)
                m_dPreloadHandlers.Clear ();
            else
                m_dPreloadHandlers = new Dictionary<string, Action<bool, string>> ();

            if (m_dRewardedHandlers != null)
                m_dRewardedHandlers.Clear ();
            else
                m_dRewardedHandlers = new Dictionary<string, Action<string, RenrenorAdSystem.AdResult, RewardInfo>> ();
        }

        /// <summary>
        /// Never returns null: an event with no filters yields a fresh empty list, so callers can
        /// loop without a check. A registered event returns the stored list itself, so changes to
        /// it alter the stored filters.
        /// </summary>
        public List<Func<AdEvent, bool>> GetFilterFunction (string sEventName) {
            if (m_dAdFilterFunctions.ContainsKey (sEventName))
                return this.m_dAdFilterFunctions [sEventName];
            else
                return new List<Func<AdEvent, bool>> ();
        }

        /// <summary>
        /// Returns null when nothing is registered for the name; the ad system treats a null
        /// handler as no callback.
        /// </summary>
        public Action<string, bool> GetBannerHandler (string sEventName) {
            if (m_dBannerHandlers.ContainsKey (sEventName))
                return this.m_dBannerHandlers [sEventName];
            else
                return null;
        }

        public Action<string, RenrenorAdSystem.AdResult> GetNonRewardHandler (string sEventName) {
            if (m_dNonRewardedHandlers.ContainsKey (sEventName))
                return this.m_dNonRewardedHandlers [sEventName];
            else
                return null;
        }

        public Action<bool, string> GetPreloadHandler (string sEventName) {
            if (m_dPreloadHandlers.ContainsKey (sEventName))
                return this.m_dPreloadHandlers [sEventName];
            else
                return null;
        }

        public Action<string, RenrenorAdSystem.AdResult, RewardInfo> GetRewardHandler (string sEventName) {
            if (m_dRewardedHandlers.ContainsKey (sEventName))
                return this.m_dRewardedHandlers [sEventName];
            else
                return null;
        }

        /// <summary>
        /// Each call starts with Clear, so repeated calls rebuild the tables instead of failing
        /// with duplicate keys from Add.
        /// </summary>
        public void Initialize () {
            Clear ();
            Type pType = GetType ();
            // Instance-only flags mean static methods are never registered; NonPublic lets private
            // and protected handler methods count.
            BindingFlags eFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            MethodInfo[] lMethods = pType.GetMethods (eFlags);
            foreach (MethodInfo pMethodInfo in lMethods) {
                object[] lAdEventAttributes = pMethodInfo.GetCustomAttributes (typeof (AdEventHandlerAttribute), true);
                // A method carrying any event-handler attribute is registered only as an event
                // handler: the preload and filter attributes are read in the else branch, so they
                // are ignored on such a method.
                if (lAdEventAttributes != null && lAdEventAttributes.Length > 0)
                    foreach (object pAttribute in lAdEventAttributes) {
                        AdEventHandlerAttribute pEventAttribute = pAttribute as AdEventHandlerAttribute;
                        this.ParseAdEventHandlerAttribute (pMethodInfo, pEventAttribute);
                    } else {
                    object[] lPreloadAttributes = pMethodInfo.GetCustomAttributes (typeof (AdPreloadHandlerAttribute), true);
                    if (lPreloadAttributes != null && lPreloadAttributes.Length > 0)
                        foreach (object pAttribute in lPreloadAttributes) {
                            AdPreloadHandlerAttribute pPreloadAttribute = pAttribute as AdPreloadHandlerAttribute;
                            this.ParseAdPreloadHandlerAttribute (pMethodInfo, pPreloadAttribute);
                        }

                    // A method can be both a preload handler and a filter, since these two checks
                    // are independent.
                    object[] lFilterFunctionAttributes = pMethodInfo.GetCustomAttributes (typeof (AdFilterFunctionAttribute), true);
                    if (lFilterFunctionAttributes != null && lFilterFunctionAttributes.Length > 0)
                        foreach (object pAttribute in lFilterFunctionAttributes) {
                            AdFilterFunctionAttribute pFilterAttribute = pAttribute as AdFilterFunctionAttribute;
                            this.ParseAdFilterFunctionAttribute (pMethodInfo, pFilterAttribute);
                        }
                }
            }
        }

        /// <summary>
        /// The method's signature must match the delegate chosen by EventType, e.g. a Rewarded
        /// handler needs (string, AdResult, RewardInfo); this handler instance is passed as the
        /// delegate's target.
        /// </summary>
        private void ParseAdEventHandlerAttribute (MethodInfo pMethodInfo, AdEventHandlerAttribute pAttribute) {
            string sEventName = pAttribute.EventName;
            switch (pAttribute.EventType) {
                case RenrenorAdType.Banner:
                    Action<string, bool> dBannerCall = pMethodInfo.CreateActionDelegate<string, bool> (this);
                    // Add throws if two methods claim the same event name for the same ad type,
                    // which aborts Initialize partway.
                    m_dBannerHandlers.Add (sEventName, dBannerCall);
                    break;
                case RenrenorAdType.Non_Rewarded:
                    Action<string, RenrenorAdSystem.AdResult> dNonRewardCall = pMethodInfo.CreateActionDelegate<string, RenrenorAdSystem.AdResult> (this);
                    m_dNonRewardedHandlers.Add (sEventName, dNonRewardCall);
                    break;
                case RenrenorAdType.Rewarded:
                    Action<string, RenrenorAdSystem.AdResult, RewardInfo> dRewardCall = pMethodInfo.CreateActionDelegate<string, RenrenorAdSystem.AdResult, RewardInfo> (this);
                    m_dRewardedHandlers.Add (sEventName, dRewardCall);
                    break;
                // Any ad type other than Banner, Non_Rewarded or Rewarded stops initialization
                // with an exception naming the event.
                default:
                    throw new Exception (string.Format ("Failed to parse the AdEventHandlerAttribute for the Event: {0}!!!", sEventName));
            }
        }

        private void ParseAdPreloadHandlerAttribute (MethodInfo pMethodInfo, AdPreloadHandlerAttribute pAttribute) {
            string sEventName = pAttribute.EventName;
            // Expects a (bool, string) method; the ad system passes it availability and an error
            // text.
            Action<bool, string> dBannerCall = pMethodInfo.CreateActionDelegate<bool, string> (this);
            m_dPreloadHandlers.Add (sEventName, dBannerCall);
        }

        private void ParseAdFilterFunctionAttribute (MethodInfo pMethodInfo, AdFilterFunctionAttribute pAttribute) {
            string sEventName = pAttribute.EventName;
            Func<AdEvent, bool> dBannerCall = pMethodInfo.CreateFuncDelegate<AdEvent, bool> (this);
            // Creates the list on the first filter for an event name, then appends, so several
            // filters per event are kept.
            if (!m_dAdFilterFunctions.ContainsKey (sEventName))
                m_dAdFilterFunctions.Add (sEventName, new List<Func<AdEvent, bool>> ());
            m_dAdFilterFunctions [sEventName].Add (dBannerCall);
        }

        /// <summary>
        /// Inherited = true lets GetCustomAttributes(..., true) find attributes placed on an
        /// overridden base method when scanning the override.
        /// </summary>
        [AttributeUsage (AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
        protected class AdEventHandlerAttribute: Attribute {
            public string EventName;
            public RenrenorAdType EventType;

            public AdEventHandlerAttribute (string sEventName, RenrenorAdType eType) {
                this.EventName = sEventName;
                this.EventType = eType;
            }

            /// <summary>
            /// Takes the event name from an enum member, e.g. a game's list of ad events.
            /// </summary>
            public AdEventHandlerAttribute (object pEventName, RenrenorAdType eType) {
                // pEventName must not be null; its ToString text becomes the key and must equal
                // the name the ad system is called with, e.g. an enum member LevelEnd registers as
                // "LevelEnd".
                this.EventName = pEventName.ToString ();
                this.EventType = eType;
            }
        }

        [AttributeUsage (AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
        protected class AdPreloadHandlerAttribute: Attribute {
            public string EventName;

            public AdPreloadHandlerAttribute (string sEventName) {
                this.EventName = sEventName;
            }
        }

        [AttributeUsage (AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
        protected class AdFilterFunctionAttribute: Attribute {
            public string EventName;

            public AdFilterFunctionAttribute (string sEventName) {
                this.EventName = sEventName;
            }
        }
    }
}
