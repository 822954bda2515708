using System.Collections;
using Solmevio.Utils.Extensions;

namespace Solmevio.JSON
{
    /// <summary>
    /// Json object data class - base class with IJsonObject implementation for use with simple data containers -
    /// this class will properly translate an object to Json and back to an object.
    /// </summary>
    public class JsonObjectData : IJsonObject
    {
        #region IJSONOBJECT INTERFACE
        /// <summary>
        /// To the json data string.
        /// </summary>
        /// <returns>A json formatted string from the given data.</returns>
        public virtual string ToJson()
        {
            // Subclasses must override ToJsonHashtable, since the base one returns null.
            return LegacyMiniJSON.JsonEncode(ToJsonHashtable());
        }
        
        /// <summary>
        /// To the json object list hashtable.
        /// </summary>
        /// <returns>The json object list hashtable.</returns>
        public virtual Hashtable ToJsonHashtable()
        {
            return null;
        }
        
        /// <summary>
        /// Loads the object data from a json string.
        /// </summary>
        /// <param name="sJson">S json.</param>
        public virtual void FromJson(string sJson)
        {
            // Subclasses override FromJsonObject to read the parsed data, since the base does
            // nothing with it.
            FromJsonObject(new JsonObjectHelper(sJson));
        }
        
        /// <summary>
        /// Loads the object data from a json object helper.
        /// </summary>
        /// <param name="pData">P data.</param>
        public virtual void FromJsonObject(JsonObjectHelper pData)
        {
            
        }
        #endregion
    }
}
