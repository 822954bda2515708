/*
 * Reads and writes files under the Android app's internal files directory, which it finds through
 * Unity's Java bridge. Every path is built as that directory plus FileName, a dot and
 * FileExtension. Text is read and written as UTF-16 (Encoding.Unicode), while byte content is
 * written unchanged. Both save methods create any missing parent folder, then log and return false
 * if anything throws. The load methods do not catch exceptions, so the caller receives them.
 */
using System;
using System.IO;
using System.Text;

using UnityEngine;

using Solmevio.FileSystem;

namespace Solmevio.FileSystem.NativeImplementation
{
	public class RenrenorUnityFileSystemImplementation : MonoBehaviour, IRenrenorFileSystemImplementation
	{
		
		protected Coroutine					m_pPostSave;
		protected string 					m_sPersistingPath = string.Empty;
		/// <summary>
		/// Asks the current activity for getFilesDir once and caches its canonical path; an empty
		/// field means it has not been looked up yet. The result always ends with '/'.
		/// </summary>
		protected string					PersistingPath
		{
			get
			{
				if(m_sPersistingPath == string.Empty)
				{
					using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
					{
						using(AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity")) 
						{
						   AndroidJavaObject dir = activity.Call<AndroidJavaObject>("getFilesDir");
						   m_sPersistingPath = dir.Call<string>("getCanonicalPath");
						}
					}
				}
				
				return m_sPersistingPath + "/";
			}
		}


		private static Encoding Encoding = Encoding.Unicode;

		public void Initialize()
		{
			
		}

		/// <summary>
		/// Example: FileName "saves/slot1" with extension "dat" gives "&lt;files
		/// dir&gt;/saves/slot1.dat", so FileName may contain subfolders.
		/// </summary>
		protected string GenerateFilePath(RenrenorFileConfig pFileConfig)
		{
			string sPath = PersistingPath;
			sPath += pFileConfig.FileName;
			sPath = sPath + "." + pFileConfig.FileExtension; 
			return sPath;
		}
		
		public byte[] LoadFileByteContent(RenrenorFileConfig pFileConfig)
		{
			string sFilePath = GenerateFilePath(pFileConfig);
			
			byte[] vResult = null;

			vResult = File.ReadAllBytes(sFilePath);
			
			return vResult;
		}

		public string LoadFileStringContent(RenrenorFileConfig pFileConfig)
		{
			string sFilePath = GenerateFilePath(pFileConfig);
			
			string sResult = null;

			// The encoding must match the one SaveFile(string) uses, or the text will not
			// round-trip.
			sResult = File.ReadAllText(sFilePath, Encoding);
			
			return sResult;
		}

		public bool SaveFile(RenrenorFileConfig pFileConfig, byte[] vContent)
		{
			string sFilePath = GenerateFilePath(pFileConfig);
			try
			{
				// The path always contains the '/' added by PersistingPath, so cutting at the last
				// '/' leaves the folder part, including any subfolders from FileName.
				string sDirFilePath = sFilePath.Remove(sFilePath.LastIndexOf('/'));
				if(!Directory.Exists(sDirFilePath))
				{
					Directory.CreateDirectory(sDirFilePath);
				}
				File.WriteAllBytes(sFilePath, vContent);
				PostSave();
			}
			catch (Exception pException)
			{
				UnityEngine.Debug.LogError("[RenrenorUnityFileSystem] Failed to save file[" + sFilePath + "]");
				UnityEngine.Debug.LogException(pException);
				return false;
			}
			return true;
		}

		public bool SaveFile(RenrenorFileConfig pFileConfig, string sContent)
		{
			string sFilePath = GenerateFilePath(pFileConfig);
			try
			{
				string sDirFilePath = sFilePath.Remove(sFilePath.LastIndexOf('/'));
				if(!Directory.Exists(sDirFilePath))
				{
					Directory.CreateDirectory(sDirFilePath);
				}
				File.WriteAllText(sFilePath, sContent, Encoding);
				PostSave();
			}
			catch (Exception pException)
			{
				UnityEngine.Debug.LogError("[RenrenorUnityFileSystem] Failed to save file[" + sFilePath + "]");
				UnityEngine.Debug.LogException(pException);
				return false;
			}
			return true;
		}

		protected void PostSave()
		{

		}
	}
}
