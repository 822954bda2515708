using System.Collections;
using System.Collections.Generic;
using Solmevio.JSON;
using Solmevio.Utils.Extensions;
using UnityEngine;

namespace Solmevio.FileSystem
{
    /// <summary>
    /// Metadata of the file system.
    /// - contains per-file meta data such as secret keys, hashing, and compression.
    /// </summary>
    public class RenrenorFileSystemMetadata : JsonObjectData
    {
        /// <summary>
        /// The file metadata key secret key.
        /// </summary>
        public const string FILE_METADATA_KEY_SECRET_KEY = "secret_key";

        /// <summary>
        /// The file metadata key hash type.
        /// </summary>
        public const string FILE_METADATA_KEY_HASH_TYPE = "hash";

        /// <summary>
        /// The file metadata key compression type.
        /// </summary>
        public const string FILE_METADATA_KEY_COMPRESSION_TYPE = "compression";

        #region INTERNAL VARIABLES
        /// <summary>
        /// The metadata of the files.
        /// </summary>
        private Dictionary<string, Hashtable> m_dFilesMetadata;
        #endregion

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="Solmevio.FileSystem.RenrenorFileSystemMetadata"/> class.
        /// </summary>
        public RenrenorFileSystemMetadata()
        {
            // Keys are file names without extension, so two files with the same name and different
            // extensions share one entry.
            m_dFilesMetadata = new Dictionary<string, Hashtable>();
        }

        #region PARENT CLASS IMPLEMENTATION
        /// <summary>
        /// Parsing the specified pData From Json.
        /// </summary>
        /// <param name="pData">P data.</param>
        public override void FromJsonObject(JsonObjectHelper pData)
        {
            // Every top-level key is read as a file entry, so the JSON must hold nothing but
            // file-name objects.
            base.FromJsonObject(pData);

            foreach(object sKey in pData.ToHashtable().Keys)
            {
                // Add throws on a duplicate name, and the cast throws if an entry is not an
                // object; both failures reach the catch in Initialize.
                m_dFilesMetadata.Add(sKey.ToString(), (Hashtable)pData.ToHashtable()[sKey]);
            }
        }

        /// <summary>
        /// Writes saved data as a json hashtable.
        /// </summary>
        /// <returns>The json object list hashtable.</returns>
        public override Hashtable ToJsonHashtable()
        {
            // The file-name-to-hashtable shape written here is the one FromJsonObject reads back.
            return m_dFilesMetadata.ToHashtable();
        }
        #endregion

        /// <summary>
        /// Register a file with the file system metadata.
        /// </summary>
        /// <returns><c>true</c>, if file was registered, <c>false</c> otherwise.</returns>
        /// <param name="sFileName">File name to save.</param>
        /// <param name="bReplace">If set to <c>true</c> replace if the desired file name key is already being used.</param>
        public bool RegisterFile(string sFileName, string sSecretKey, HashType sHashType = HashType.NONE, CompressionType sCompressionType = CompressionType.NONE, bool bReplace = true)
        {
            // With the default bReplace of true an existing entry is always replaced, so the
            // latest save wins.
            if (m_dFilesMetadata.ContainsKey(sFileName))
            {
                if (!bReplace)
                {
                    Debug.Log("[RenrenorFileSystem] Already has file["+sFileName+"] saved.");
                    return false;
                }
                else
                {
                    m_dFilesMetadata.Remove(sFileName);
                }
            }

            // Enums are stored by name, so renaming a HashType or CompressionType member breaks
            // reading of old metadata.
            m_dFilesMetadata.Add(sFileName, new Hashtable());
            m_dFilesMetadata[sFileName].Add(FILE_METADATA_KEY_SECRET_KEY, sSecretKey);
            m_dFilesMetadata[sFileName].Add(FILE_METADATA_KEY_HASH_TYPE, sHashType.ToString());
            m_dFilesMetadata[sFileName].Add(FILE_METADATA_KEY_COMPRESSION_TYPE, sCompressionType.ToString());

            return true;
        }

        /// <summary>
        /// Gets the type of the file's hash.
        /// </summary>
        /// <returns>The file hash type.</returns>
        /// <param name="sFileName">File name.</param>
        public HashType GetFileHashType(string sFileName)
        {
            if (!m_dFilesMetadata.ContainsKey(sFileName))
            {
                throw new KeyNotFoundException("No file with the name ["+sFileName+"] is registered in the metadata!");
            }

            JsonObjectHelper pHelper = new JsonObjectHelper(m_dFilesMetadata[sFileName]);
            // Reads back the enum name stored by RegisterFile.
            return pHelper.GetEnum<HashType>(FILE_METADATA_KEY_HASH_TYPE);
        }

        /// <summary>
        /// Gets the type of the file's compression.
        /// </summary>
        /// <returns>The file compression type.</returns>
        /// <param name="sFileName">File name.</param>
        public CompressionType GetFileCompressionType(string sFileName)
        {
            if (!m_dFilesMetadata.ContainsKey(sFileName))
            {
                throw new KeyNotFoundException("No file with the name ["+sFileName+"] is registered in the metadata!");
            }
            
            JsonObjectHelper pHelper = new JsonObjectHelper(m_dFilesMetadata[sFileName]);
            return pHelper.GetEnum<CompressionType>(FILE_METADATA_KEY_COMPRESSION_TYPE);
        }

        /// <summary>
        /// Gets the file's secret key.
        /// </summary>
        /// <returns>The file secret key.</returns>
        /// <param name="sFileName">File name.</param>
        public string GetFileSecretKey(string sFileName)
        {
            if (!m_dFilesMetadata.ContainsKey(sFileName))
            {
                throw new KeyNotFoundException("No file with the name ["+sFileName+"] is registered in the metadata!");
            }

            // The key is stored as a string, so ToString returns it as written; an entry lacking
            // the key throws here.
            return m_dFilesMetadata[sFileName][FILE_METADATA_KEY_SECRET_KEY].ToString();
        }
    }
}
