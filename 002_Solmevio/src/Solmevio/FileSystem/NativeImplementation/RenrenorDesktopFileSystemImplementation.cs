using System;
using System.IO;
using System.Text;

using UnityEngine;

namespace Solmevio.FileSystem.NativeImplementation
{
	/// <summary>
	/// Saves and loads files under Application.persistentDataPath, for desktop players. Put it on
	/// the RenrenorFileSystem object or a child, as the Android implementation is.
	/// </summary>
	public class RenrenorDesktopFileSystemImplementation : MonoBehaviour, IRenrenorFileSystemImplementation
	{
		/// <summary>
		/// Text is written and read as UTF-16, as the Android implementation does.
		/// </summary>
		private static Encoding Encoding = Encoding.Unicode;

		protected string m_sPersistingPath;

		public void Initialize()
		{
			m_sPersistingPath = Application.persistentDataPath;
		}

		/// <summary>
		/// A config ("save", "dat") maps to "[persistentDataPath]/save.dat"; a '/' in FileName adds
		/// subfolders.
		/// </summary>
		protected string GenerateFilePath(RenrenorFileConfig pFileConfig)
		{
			if (string.IsNullOrEmpty(m_sPersistingPath))
			{
				Initialize();
			}
			return Path.Combine(m_sPersistingPath, pFileConfig.FileName + "." + pFileConfig.FileExtension);
		}

		public byte[] LoadFileByteContent(RenrenorFileConfig pFileConfig)
		{
			return File.ReadAllBytes(GenerateFilePath(pFileConfig));
		}

		public string LoadFileStringContent(RenrenorFileConfig pFileConfig)
		{
			return File.ReadAllText(GenerateFilePath(pFileConfig), Encoding);
		}

		public bool SaveFile(RenrenorFileConfig pFileConfig, byte[] vContent)
		{
			return Save(pFileConfig, (string sFilePath) => File.WriteAllBytes(sFilePath, vContent));
		}

		public bool SaveFile(RenrenorFileConfig pFileConfig, string sContent)
		{
			return Save(pFileConfig, (string sFilePath) => File.WriteAllText(sFilePath, sContent, Encoding));
		}

		protected bool Save(RenrenorFileConfig pFileConfig, Action<string> dWrite)
		{
			string sFilePath = GenerateFilePath(pFileConfig);
			try
			{
				string sDirFilePath = Path.GetDirectoryName(sFilePath);
				if (!string.IsNullOrEmpty(sDirFilePath) && !Directory.Exists(sDirFilePath))
				{
					Directory.CreateDirectory(sDirFilePath);
				}
				dWrite(sFilePath);
			}
			catch (Exception pException)
			{
				Debug.LogError("[RenrenorDesktopFileSystem] Failed to save file[" + sFilePath + "]");
				Debug.LogException(pException);
				return false;
			}
			return true;
		}
	}
}
