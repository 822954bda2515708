/*
 * Reads typed settings values by key and leaves the fetching of the raw text to subclasses through
 * GetKeyValue. Each getter fetches the text and tries to parse it. It returns the caller's default
 * when the key gives null or the text does not parse. The array getters go through GetString,
 * split the text on commas and parse each piece on its own.
 */
using Solmevio.Analytics;
using Stores;
using System;
using System.Globalization;
using UnityEngine;

public abstract class BaseSettingsData
{
    protected int GetInt(string sKey, int iDefault = 0)
    {
        int iResult = 0;
        // int.TryParse here uses the current culture and the default integer style, so "12" gives
        // 12 while "12.0" falls back to iDefault.
        string sValue = GetKeyValue(sKey);
        bool bHasValue = sValue != null && int.TryParse(sValue, out iResult);
        if(bHasValue){
            return iResult;
        }
        
        return iDefault;
    }
    
    protected float GetFloat(string sKey, float fDefault = 0)
    {
        float fResult = 0;
        string sValue = GetKeyValue(sKey);
        bool bHasValue = sValue != null && float.TryParse(sValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fResult);
        if(bHasValue){
            return fResult;
        }
        
        return fDefault;
    }
    
    protected string GetString(string sKey, string fDefault = "")
    {
        string sValue = GetKeyValue(sKey);
        // An empty string counts as a value and is returned; only a null lookup gives the default.
        bool bHasValue = sValue != null;
        if(bHasValue){
            return sValue;
        }

        return fDefault;
    }
    
    protected bool GetBool(string sKey, bool vDefault = false)
    {
        bool bResult = false;
        string sValue = GetKeyValue(sKey);
        // Accepts "true" or "false" in any case, and also "1" and "0"; other text falls back to
        // the default.
        bool bHasTryBool = sValue != null && bool.TryParse(sValue, out bResult);
        if(bHasTryBool){
            return bResult;
        }
        else if(sValue == "1" || sValue == "0"){
            return sValue == "1";
        }
        
        return vDefault;
    }
    
    protected float[] GetFloatArray(string sKey, float[] vDefault = null)
    {
        string floatString = GetString(sKey, null);
        // Null and empty text both return vDefault, which is null unless the caller passes an
        // array.
        if(string.IsNullOrEmpty(floatString))
        {
            return vDefault;
        }
        
        // float.TryParse uses the invariant culture, so the decimal mark is always a dot
        // whatever the device settings.
        string[] stringArray = floatString.Split(',');
        // Splitting happens before parsing, so a grouped number such as "1,000" becomes two
        // elements, 1 and 0, despite AllowThousands.
        float[] floatArray = new float[stringArray.Length];
        for(int i=0; i<stringArray.Length; ++i)
        {
            float value;
            if(float.TryParse(stringArray[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
            {
                floatArray[i] = value;
            }
            else
            {
                // An element that does not parse becomes 0 and does not fail the whole array, so
                // "1.5,x,3" yields {1.5, 0, 3} and "1,,2" yields {1, 0, 2}.
                floatArray[i] = 0.0f;
            }
        }
        return floatArray;
    }

    protected int[] GetIntArray(string sKey, int[] vDefault = null)
    {
        string intString = GetString(sKey, null);
        if(string.IsNullOrEmpty(intString))
        {
            return vDefault;
        }
        
        string[] stringArray = intString.Split(',');
        int[] intArray = new int[stringArray.Length];
        for(int i=0; i<stringArray.Length; ++i)
        {
            int value;
            if(int.TryParse(stringArray[i], out value))
            {
                intArray[i] = value;
            }
            else
            {
                // The rule is the same as for the float array: "4,a,6" yields {4, 0, 6}, with one
                // slot for each comma-separated piece.
                intArray[i] = 0;
            }
        }
        return intArray;
    }
    
    /// <summary>
    /// Subclasses supply the raw text for a key; a null return is what every getter above treats as
    /// a missing key.
    /// </summary>
    protected abstract string GetKeyValue(string sKey);
}
