using System.Globalization;
using UnityEngine;

namespace Solmevio.GameSettings
{
    /// <summary>
    /// Base class for settings type data classes (used to store and get data through Application.persistentPath).
    /// Extend this class and provide specialized getters, setters and key-value implementations for them.
    /// </summary>
    public abstract class BaseSettingsData
    {
        #region INTERFACE
        /// <summary>
        /// Gets the value for the local key.
        /// The value is converted to the right data format before handing it back.
        /// </summary>
        /// <returns>The key value.</returns>
        /// <param name="sKey">Local key.</param>
        abstract protected string GetKeyValue(string sKey);
        #endregion

        /// <summary>
        /// Protected so only subclasses, which supply GetKeyValue, can be built.
        /// </summary>
        protected BaseSettingsData()
        {
        }
        
        /// <summary>
        /// Get the int value contained with the private var key.
        /// </summary>
        /// <returns>Int the key.</returns>
        /// <param name="sKey">S key.</param>
        /// <param name="iDefault">The default value to be returned if the key value does not exist.</param>
        protected int GetInt(string sKey, int iDefault = 0)
        {
            int iValue;
            
            // A null from GetKeyValue means the key is missing and gives the default; an
            // unparsable value also gives the default.
            string sValue = GetKeyValue(sKey);
            
            if(sValue != null && int.TryParse(sValue, out iValue))
            {
                return iValue;
            }
            
            return iDefault;
        }
        
        /// <summary>
        /// Get the float value contained with the private var key.
        /// </summary>
        /// <returns>Float the key.</returns>
        /// <param name="sKey">S key.</param>
        /// <param name="fDefault">The default value to be returned if the key value does not exist.</param>
        protected float GetFloat(string sKey, float fDefault = 0)
        {
            float fValue;
            
            string sValue = GetKeyValue(sKey);
            
            // Parsing tries the invariant culture first, so "1.5" reads the same on every device;
            // the current culture is tried next, and the default is returned if both fail.
            if(sValue != null && (float.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue)
                || float.TryParse(sValue, out fValue)))
            {
                return fValue;
            }
            
            return fDefault;
        }
        
        /// <summary>
        /// Get the string value contained with the private var key.
        /// </summary>
        /// <returns>String the key.</returns>
        /// <param name="sKey">S key.</param>
        /// <param name="sDefault">The default value to be returned if the key value does not exist.</param>
        protected string GetString(string sKey, string sDefault = "")
        {
            string sValue = GetKeyValue(sKey);
            
            // An empty string is a present value and is returned, not replaced by the default.
            if (sValue != null)
            {
                return sValue;
            }
            
            return sDefault;
        }

        /// <summary>
        /// Get the bool value contained with the private var key.
        /// </summary>
        /// <returns>E whether the key.</returns>
        /// <param name="sKey">S key.</param>
        /// <param name="bDefault">The default value to be returned if the key value does not exist.</param>
        protected bool GetBool(string sKey, bool bDefault = false)
        {
            bool bValue;
            
            string sValue = GetKeyValue(sKey);
            
            // bool.TryParse accepts only "true" and "false", ignoring case and surrounding spaces.
            if (sValue != null && bool.TryParse(sValue, out bValue))
            {
                return bValue;
            }
            
            // "1" and "0" are also read as true and false; any other text gives the default.
            if (sValue == "1" || sValue == "0")
            {
                return sValue == "1";
            }
            
            return bDefault;
        }

        /// <summary>
        /// Get the array[float] value contained with the private var key.
        /// </summary>
        /// <returns>The key as an array of floats.</returns>
        /// <param name="sKey">S key.</param>
        /// <param name="vDefault">The default value to be returned if the key value does not exist.</param>
        protected float[] GetFloatArray(string sKey, float[] vDefault = null)
        {
            // Passing null as the default keeps a missing key apart from a stored empty string;
            // both return vDefault below.
            string compoundStr = GetString(sKey, null);
            
            if (string.IsNullOrEmpty(compoundStr))
            {
                return vDefault;
            }

            // Each element is parsed on its own, so "1,x,3" gives [1, 0, 3]; bad elements become 0
            // instead of failing the whole array.
            string[] vValueStrs = compoundStr.Split(',');
            float[] vValues = new float[vValueStrs.Length];
            
            for (int iCounter = 0; iCounter < vValueStrs.Length; iCounter++)
            {
                float fValue;

                // With a culture that uses comma decimals, the comma split still applies first, so
                // "1,5" always gives two elements.
                if (float.TryParse(vValueStrs[iCounter], NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
                {
                    vValues[iCounter] = fValue;
                }
                else
                {
                    vValues[iCounter] = 0f;
                }
            }

            return vValues;
        }

        /// <summary>
        /// Get the array[int] value contained with the private var key.
        /// </summary>
        /// <returns>The key value..</returns>
        /// <param name="sKey">S key.</param>
        /// <param name="vDefault">The default value to be returned if the key value does not exist.</param>
        protected int[] GetIntArray(string sKey, int[] vDefault = null)
        {
            string compoundStr = GetString(sKey, null);
            
            if (string.IsNullOrEmpty(compoundStr))
            {
                return vDefault;
            }
            
            // Same rules as the float array, e.g. "4,,7" gives [4, 0, 7] because the empty element
            // fails to parse.
            string[] vValueStrs = compoundStr.Split(',');
            int[] vValues = new int[vValueStrs.Length];
            
            for (int iCounter = 0; iCounter < vValueStrs.Length; iCounter++)
            {
                int iValue;
                
                if (int.TryParse(vValueStrs[iCounter], out iValue))
                {
                    vValues[iCounter] = iValue;
                }
                else
                {
                    vValues[iCounter] = 0;
                }
            }
            
            return vValues;
        }
    }
}
