/*
 * Static helpers shared by SDK wrappers. They provide debug logging prefixed with the SDK name,
 * compiled only under RENRENOR_DEBUG, and small formatters that turn arrays into JSON or a
 * readable string.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Solmevio.JSON;

namespace Solmevio.SDK
{
	static public class RenrenorSDKHelper
	{
		public delegate void OnComplete();
		public delegate void OnCompleteIntParam(int iInt);


		/// <summary>
		/// Conditional removes the calls and their argument evaluation unless RENRENOR_DEBUG is
		/// defined.
		/// </summary>
		[Conditional ("RENRENOR_DEBUG")]
		static public void LogSDK(string sSdkName, string sLogMsg)
		{
			UnityEngine.Debug.Log ("[" + sSdkName + "] " + sLogMsg);
		}

		[Conditional ("RENRENOR_DEBUG")]
		static public void ErrorSDK(string sSdkName, string sLogMsg)
		{
			UnityEngine.Debug.LogError ("[" + sSdkName + "] " + sLogMsg);
		}

		[Conditional ("RENRENOR_DEBUG")]
		static public void LogSDK(AvailableSDKs eSdkName, string sLogMsg)
		{
		}

		[Conditional ("RENRENOR_DEBUG")]
		static public void ErrorSDK(AvailableSDKs eSdkName, string sLogMsg)
		{
		}
			
		/// <summary>
		/// Wraps the array under an "args" key, giving {"args":[...]} as MiniJSON text.
		/// </summary>
		public static string ToJsonArray(string[] sArray)
		{
			Hashtable hashTable = new Hashtable();
			hashTable["args"] = sArray;
			return MiniJSON.JsonEncode(hashTable);
		}

		/// <summary>
		/// Each element is bracketed and followed by two spaces, e.g. {"a","b"} gives "[a]  [b]  ";
		/// null gives an empty string.
		/// </summary>
		public static string ArrayToString(string[] pParam)
		{
			if(pParam == null) return string.Empty;
			string strRet = string.Empty;
			for (int i = 0; i < pParam.Length; i++) 
			{
				strRet += "[" + pParam[i] + "]  ";
			}
			return strRet;
		}

		/// <summary>
		/// Same format as the string overload, e.g. {1,2} gives "[1]  [2]  ".
		/// </summary>
		public static string ArrayToString(int[] pParam)
		{
			if(pParam == null) return string.Empty;
			string strRet = string.Empty;
			for (int i = 0; i < pParam.Length; i++) 
			{
				strRet += "[" + pParam[i] + "]  ";
			}
			return strRet;
		}
		
	}

}
