using UnityEngine;
using System.IO;
using Solmevio.Exceptions.FileSystem;
using Solmevio.Crypto;

namespace Solmevio.FileSystem
{
    /// <summary>
    /// This Solmevio RenrenorFileSystem is a general file system design.
    /// It allows file saving and reading, plus file metadata tracking.
    /// The utilities present allow:
    /// - basic file content hashing for file integrity check
    /// - basic file content compression for file saving space improvements
    /// The implementation is left to the user of the library.
    /// Must be registered with a RenrenorFileSystem Implementation(IRenrenorFileSystemImplementation) that manages the file system 
    /// implementation. The file system is not responsible for the actual save or load operations, but to craft the system of saving so that no tampering can be done.
    /// 
    /// USE:
    ///     - load a configuration for the file system
    ///     - initialize the file system with the configuration
    ///     - save/load
    /// </summary>
    public class RenrenorFileSystem : MonoBehaviour
    {
        #region PUBLIC properties
        /// <summary>
        /// Flag indicating whether or not the file system is initialized.
        /// </summary>
        /// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
        public bool IsInitialized { get; set; }
        
        /// <summary>
        /// Indicates whether or not there is support for compression methods.
        /// If this field is true than the user can select different types of
        /// file compression methods.
        /// </summary>
        public bool IsCompressionMethodAvailable
        {
            get
            {
                // True only when the configuration selects a compression type; it says nothing
                // about whether a given file was compressed, which SaveFile decides per call.
                return m_pConfiguration.StringCompressionType != CompressionType.NONE;
            }
        }

        /// <summary>
        /// Indicates use of file validation.
        /// This allows a file to be more tamper proof but adds performance heavy operations to each save/load operation for a file.
        /// </summary>
        /// <value><c>true</c> if is file validation is used; otherwise, <c>false</c>.</value>
        protected bool IsUsingValidation
        {
            get
            {
                // Validation is a config-wide switch read on every load, so turning it on later
                // makes files saved without a key get checked against their stored hash type.
                return m_pConfiguration.UseFileValidation;
            }
        }

        /// <summary>
        /// Get's the meta file's file config.
        /// </summary>
        /// <value>The metadata file config.</value>
        protected RenrenorFileConfig MetadataFileConfig
        {
            get
            {
                // The metadata file name is the configured path with "renrenor_fs" appended directly,
                // so MetadataPath needs its trailing '/' or the name runs into the folder name.
                return new RenrenorFileConfig(m_pConfiguration.MetadataPath+"renrenor_fs", "meta");
            }
        }
        #endregion

        #region INHERITED VARIABLES
        /// <summary>
        /// Configuration for the file system
        /// </summary>
        protected RenrenorFileSystemConfig m_pConfiguration;

        /// <summary>
        /// Reference to the file system service that implements the save/load functionality.
        /// </summary>
        protected IRenrenorFileSystemImplementation m_pFileSystemImplementation;

        /// <summary>
        /// The file system's metadata.
        /// </summary>
        protected RenrenorFileSystemMetadata m_pMetadata;
        #endregion
        
        /// <summary>
        /// Initialize the file system.
        /// This <see cref="RenrenorFileSystem"/> must be initialized before being used!
        /// </summary>
        /// <param name="pConfiguration">P configuration.</param>
        public void Initialize(RenrenorFileSystemConfig pConfiguration)
        {
            // The configuration must be set first, because the metadata file config and every
            // later save and load read from it.
            m_pConfiguration = pConfiguration;

            // Passing true drops any earlier implementation, so re-initializing picks up the first
            // child implementation found now.
            UpdateExistingService(true);
            
            try
            {
                // Metadata load needs the implementation found above; if there is none,
                // LoadMetadata throws and the catch below runs.
                m_pMetadata = LoadMetadata();
            }
            catch (System.Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                // A missing metadata file or folder starts the file system with empty metadata.
                m_pMetadata = new RenrenorFileSystemMetadata();
                // Writes the empty metadata out at once.
                SaveMetadata();
            }
            catch (System.Exception ex)
            {
                // Any other load failure, such as a bad decompress or bad JSON, keeps the stored
                // metadata untouched and leaves the system uninitialized.
                Debug.LogException(ex);
                throw;
            }

            // Set only after metadata exists, so the save and load guards can rely on m_pMetadata
            // being non-null.
            IsInitialized = true;
        }

        /// <summary>
        /// Updates the existing file system service.
        /// </summary>
        /// <param name="bShouldReplace">If set to <c>true</c> the current file system service is dropped and looked up again.</param>
        public void UpdateExistingService(bool bShouldReplace)
        {
            // When false, an already set implementation is kept and the lookup below only fills an
            // empty slot.
            if (bShouldReplace)
            {
                m_pFileSystemImplementation = null;
            }

            IRenrenorFileSystemImplementation[] pFileSystemImplementations = GetComponentsInChildren<IRenrenorFileSystemImplementation>();

            if (m_pFileSystemImplementation == null && pFileSystemImplementations.Length > 0)
            {
                // Only the first implementation in children order is used, and Initialize is
                // called on it once, each time it is picked.
                m_pFileSystemImplementation = pFileSystemImplementations[0];
                m_pFileSystemImplementation.Initialize();
            }
        }

        #region SAVE METHODS
        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name='sFileName'>
        /// S file name.
        /// </param>
        /// <param name='sFileExtension'>
        /// S file extension.
        /// </param>
        /// <param name='sContent'>
        /// S content.
        /// </param>
        /// <param name='bShouldCompress'>
        /// B should compress.
        /// </param>
        /// <param name='sShouldGenerateSecretKey'>
        /// S should generate secret key.
        /// </param>
        public bool SaveFile(string sFileName, string sFileExtension, string sContent, bool bShouldCompress, bool sShouldGenerateSecretKey)
        {
            // Convenience overload; all rules live in the RenrenorFileConfig overload.
            return SaveFile(new RenrenorFileConfig(sFileName, sFileExtension),
                sContent,
                bShouldCompress,
                sShouldGenerateSecretKey);
        }

        /// <summary>
        /// Saves text as it is: no compression and no secret key.
        /// </summary>
        public bool SaveFile(string sFileName, string sFileExtension, string sContent)
        {
            return SaveFile(sFileName, sFileExtension, sContent, false, false);
        }

        /// <summary>
        /// Save a file in the file system.
        /// </summary>
        /// <param name="sFileName">File name.</param>
        /// <param name="sFileExtension">File extension.</param>
        /// <param name="vContent">Content.</param>
        public bool SaveFile(string sFileName, string sFileExtension, byte[] vContent)
        {
            // Byte content skips compression, hashing and metadata registration entirely.
            return SaveFile(new RenrenorFileConfig(sFileName, sFileExtension), 
                vContent);
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="pFileConfig">File config.</param>
        /// <param name='sContent'>Content.</param>
        /// <param name='bShouldCompress'>Boolean should compress.</param>
        /// <param name='sShouldGenerateSecretKey'>Boolean should generate the secret key</param>
        public bool SaveFile(RenrenorFileConfig pFileConfig, string sContent, bool bShouldCompress, bool sShouldGenerateSecretKey)
        {
            if (!IsInitialized)
            {
                throw new Solmevio.Exceptions.NotInitializedException("[RenrenorFileSystem] RenrenorFileSystem not initialized!");
            }

            if (m_pFileSystemImplementation == null)
            {
                throw new NoFileSystemImplementationException("[RenrenorFileSystem] A IFileSystemImplementation must be registered for the RenrenorFileSystem to save files!");
            }

            string sContentToSave = sContent;
            HashType eHashingType = HashType.NONE;
            CompressionType eCompressionType = CompressionType.NONE;
            string sSecretKey = string.Empty;

            // The key is hashed from the uncompressed content, which is what LoadFileStringContent
            // checks after decompressing.
            if (sShouldGenerateSecretKey)
            {
                eHashingType = m_pConfiguration.HashType;
                sSecretKey = HandleSecretKey(sContent, eHashingType);
            }

            // Compression runs after hashing, so the content written to disk is the compressed
            // form while the stored key matches the plain text.
            if (bShouldCompress)
            {
                eCompressionType = m_pConfiguration.StringCompressionType;
                sContentToSave = HandleCompression(sContent, eCompressionType);
            }

            // Registration replaces any earlier entry for the same name, and files saved without a
            // key get an empty key and hash type NONE.
            bool bMetadataUpdateSuccess = m_pMetadata.RegisterFile(pFileConfig.FileName, sSecretKey, eHashingType, eCompressionType);

            if (bMetadataUpdateSuccess)
            {
                // Metadata is written before the file itself, so if the file save fails the
                // metadata already describes content that is not on disk.
                SaveMetadata();
                return m_pFileSystemImplementation.SaveFile(pFileConfig, sContentToSave);
            }
            else
            {
                // RegisterFile returns false only when replace is off, which this call never
                // requests, so this branch is reached only if that default changes.
                throw new FailedMetadataUpdateException("[RenrenorFileSystem] Failed to update the metadata for the given file.");
            }
        }

        /// <summary>
        /// Save a file in the file system.
        /// </summary>
        /// <param name="pFileConfig">File config.</param>
        /// <param name="vContent">Content.</param>
        public bool SaveFile(RenrenorFileConfig pFileConfig, byte[] vContent)
        {
            // Same guards as the string save, but no metadata entry is created, so string loads of
            // this file cannot find its compression type.
            if (!IsInitialized)
            {
                throw new Solmevio.Exceptions.NotInitializedException("[RenrenorFileSystem] RenrenorFileSystem not initialized!");
            }

            if (m_pFileSystemImplementation == null)
            {
                throw new NoFileSystemImplementationException("[RenrenorFileSystem] A IFileSystemImplementation must be registered for the RenrenorFileSystem to save files!");
            }

            return m_pFileSystemImplementation.SaveFile(pFileConfig, vContent);
        }

        /// <summary>
        /// Handles the file content compression.
        /// </summary>
        /// <returns>The compression.</returns>
        /// <param name="sContent">File content.</param>
        /// <param name="eCompressionType">Compression type to use.</param>
        private string HandleCompression(string sContent, CompressionType eCompressionType)
        {
            IStringCompressionUtility statUtility;

            switch(eCompressionType)
            {
                // Unknown compression values fall through to NONE and the content is returned
                // unchanged.
                default:
                case CompressionType.NONE:
                {
                    statUtility = null;
                    break;
                }
                case CompressionType.GZIP:
                {
                    statUtility = new StringCompressionUtility();
                    break;
                }
            }

            if (statUtility == null)
            {
                return sContent;
            }

            return statUtility.Compress(sContent);
        }

        /// <summary>
        /// Handles the file content secret key generation.
        /// </summary>
        /// <returns>Generated hash</returns>
        /// <param name="sContent">File content.</param>
        /// <param name="eHashingType">Hashing type to use.</param>
        private string HandleSecretKey(string sContent, HashType eHashingType)
        {
            string sContentToSave = sContent;

            // The static SECRET is set before every hash, so the configured key is in place for
            // this call even if other code changed it.
            RenrenorCryptoUtility.SECRET = m_pConfiguration.PublicKey;

            switch(eHashingType)
            {
                case HashType.MD5:
                {
                    // No case for an unlisted hash type, so such a type returns the raw content as
                    // the key.
                    sContentToSave = RenrenorCryptoUtility.ToMD5(sContent, null);
                    break;
                }
                case HashType.SHA_1:
                {
                    sContentToSave = RenrenorCryptoUtility.ToSHA1(sContent);
                    break;
                }
                case HashType.NONE:
                {
                    // NONE stores an empty key; CheckValidity skips the compare for NONE, so the
                    // empty key is never checked.
                    sContentToSave = string.Empty;
                    break;
                }
            }

            return sContentToSave;
        }
        #endregion

        #region LOAD METHODS
        /// <summary>
        /// Load the file's byte[] content.
        /// </summary>
        /// <returns>The file byte content.</returns>
        /// <param name="sFileName">File name.</param>
        /// <param name="sFileExtension">File extension.</param>
        public byte[] LoadFileByteContent(string sFileName, string sFileExtension)
        {
            // Byte loads bypass decompression and validation and read the raw stored bytes.
            return LoadFileByteContent(new RenrenorFileConfig(sFileName, sFileExtension));
        }

        /// <summary>
        /// Load the file's byte[] content.
        /// </summary>
        /// <returns>The file byte content.</returns>
        /// <param name="pFileConfig">File config.</param>
        public byte[] LoadFileByteContent(RenrenorFileConfig pFileConfig)
        {
            if (!IsInitialized)
            {
                throw new Solmevio.Exceptions.NotInitializedException("[RenrenorFileSystem] RenrenorFileSystem not initialized!");
            }
            
            if (m_pFileSystemImplementation == null)
            {
                throw new NoFileSystemImplementationException("[RenrenorFileSystem] A IFileSystemImplementation must be registered for the RenrenorFileSystem to load files!");
            }

            return m_pFileSystemImplementation.LoadFileByteContent(pFileConfig);
        }

        /// <summary>
        /// Load the file's string content.
        /// </summary>
        /// <returns>The file string content.</returns>
        /// <param name="sFileName">File name.</param>
        /// <param name="sFileExtension">File extension.</param>
        public string LoadFileStringContent(string sFileName, string sFileExtension)
        {
            return LoadFileStringContent(new RenrenorFileConfig(sFileName, sFileExtension));
        }

        /// <summary>
        /// Load the file's content.
        /// </summary>
        /// <returns>The file content.</returns>
        /// <param name="pFileConfig">File config.</param>
        public string LoadFileStringContent(RenrenorFileConfig pFileConfig)
        {
            if (!IsInitialized)
            {
                throw new Solmevio.Exceptions.NotInitializedException("[RenrenorFileSystem] RenrenorFileSystem not initialized!");
            }
            
            if (m_pFileSystemImplementation == null)
            {
                throw new NoFileSystemImplementationException("[RenrenorFileSystem] A IFileSystemImplementation must be registered for the RenrenorFileSystem to load files!");
            }

            string sFileContent = null;

            try
            {
                sFileContent = m_pFileSystemImplementation.LoadFileStringContent(pFileConfig);
            }
            catch (System.Exception ex)
            {
                // Any failure from the implementation is reported as file not found, whatever its
                // real cause.
                throw new FileNotFoundException("Cannot read file with name["+pFileConfig.FileName+"] due to the file not being found!");
            }

            //handle decompression
            CompressionType eFileCompressionFormat = m_pMetadata.GetFileCompressionType(pFileConfig.FileName);
            // A file with no metadata entry throws KeyNotFoundException here, before validation,
            // even when validation is off.
            sFileContent = HandleDecompression(sFileContent, eFileCompressionFormat);

            //handle file validation and check
            if (IsUsingValidation)
            {
                HashType eFileHashingType = m_pMetadata.GetFileHashType(pFileConfig.FileName);
                // The hash is computed over the decompressed text to match how SaveFile made the
                // key.
                bool bValidityCheck = CheckValidity(pFileConfig.FileName, sFileContent, eFileHashingType);
                if (bValidityCheck)
                {
                    return sFileContent;
                }
                else
                {
                    // A mismatch throws instead of returning content, so callers never receive
                    // content that failed the check.
                    throw new FileNotValidException("Cannot read file with name["+pFileConfig.FileName+"] due to the secret keys failing validation!");
                }
            }

            return sFileContent;
        }

        /// <summary>
        /// Try to load the file's byte[] content.
        /// </summary>
        /// <returns><c>true</c>, if file byte content was loaded, <c>false</c> otherwise.</returns>
        /// <param name="sFileName">File name to load.</param>
        /// <param name="sFileExtension">File extension.</param>
        /// <param name="sContent">file byte content.</param>
        public bool TryLoadFileByteContent(string sFileName, string sFileExtension, out byte[] sContent)
        {
            try
            {
                sContent = LoadFileByteContent(sFileName, sFileExtension);
                return true;
            }
            catch (System.Exception ex)
            {
                // Failures are logged and turned into an empty array instead of null.
                Debug.LogException(ex);
                sContent = new byte[0];
                return false;
            }
        }

        /// <summary>
        /// Try to load the file's string content.
        /// </summary>
        /// <returns><c>true</c>, if file content was loaded, <c>false</c> otherwise.</returns>
        /// <param name="sFileName">File name to load.</param>
        /// <param name="sFileExtension">File extension.</param>
        /// <param name="sContent">Content.</param>
        public bool TryLoadFileStringContent(string sFileName, string sFileExtension, out string sContent)
        {
            try
            {
                sContent = LoadFileStringContent(sFileName, sFileExtension);
                return true;
            }
            catch (System.Exception ex)
            {
                // Unlike the byte variant this logs nothing; the failure is visible only through
                // the false return.
                sContent = string.Empty;
                return false;
            }
        }
        
        /// <summary>
        /// Handles the file content decompression.
        /// </summary>
        /// <returns>The decompression.</returns>
        /// <param name="sFileContent">File content.</param>
        /// <param name="eFileCompressionFormat">File compression format.</param>
        private string HandleDecompression(string sFileContent, CompressionType eFileCompressionFormat)
        {
            IStringCompressionUtility statUtility;
            
            switch(eFileCompressionFormat)
            {
                default:
                case CompressionType.NONE:
                {
                    statUtility = null;
                    break;
                }
                case CompressionType.GZIP:
                {
                    statUtility = new StringCompressionUtility();
                    break;
                }
            }
            
            if (statUtility == null)
            {
                return sFileContent;
            }
            
            // Must use the same utility type as HandleCompression, or stored content cannot be
            // read back.
            return statUtility.UnCompress(sFileContent);
        }

        /// <summary>
        /// Compares a key with the file's secret key.
        /// Use the key taken from the file system metadata as a parameter of this method.
        /// </summary>
        /// <returns><c>true</c>, if secret key matches the given key, <c>false</c> otherwise.</returns>
        /// <param name="sKey">Key.</param>
        /// <param name="sFileName">File name.</param>
        public bool CompareSecretKey(string sKey, string sFileName)
        {
            string sMetadataKey = string.Empty;
            
            try
            {
                // An unregistered file name throws here; the catch turns that into a mismatch
                // instead of an exception.
                sMetadataKey = m_pMetadata.GetFileSecretKey(sFileName);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }

            // Plain ordinal string equality; the hash strings must match exactly, case included.
            return sMetadataKey == sKey;
        }

        /// <summary>
        /// Checks the validity of the file.
        /// </summary>
        /// <returns><c>true</c>, if validity check returned true, <c>false</c> otherwise.</returns>
        /// <param name="sFileName">S file name.</param>
        /// <param name="sFileContent">S file content.</param>
        /// <param name="eCheckingHashType">E checking hash type.</param>
        private bool CheckValidity(string sFileName, string sFileContent, HashType eCheckingHashType)
        {
            // The secret must be set exactly as in HandleSecretKey, or the same content gives a
            // different hash.
            RenrenorCryptoUtility.SECRET = m_pConfiguration.PublicKey;
            string sCheckResult = string.Empty;
            
            switch(eCheckingHashType)
            {
            case HashType.MD5:
            {
                sCheckResult = RenrenorCryptoUtility.ToMD5(sFileContent, null);
                break;
            }
            case HashType.SHA_1:
            {
                sCheckResult = RenrenorCryptoUtility.ToSHA1(sFileContent);
                break;
            }
            case HashType.NONE:
            {
                // NONE always passes, so files saved without a key load even with validation on.
                return true;
            }
            }
            
            // Any hash type not listed leaves an empty result, which passes only if the stored key
            // is empty too.
            return CompareSecretKey(sCheckResult, sFileName);
        }
        #endregion

        /// <summary>
        /// Load the file system's metadata.
        /// </summary>
        /// <returns>The metadata.</returns>
        protected RenrenorFileSystemMetadata LoadMetadata()
        {
            if (m_pFileSystemImplementation == null)
            {
                throw new NoFileSystemImplementationException("[RenrenorFileSystem] To load the metadata an IFileSystemImplementation must be registered!");
            }

            //load and uncompress the metadata.
            string sJSONMetadata = m_pFileSystemImplementation.LoadFileStringContent(MetadataFileConfig);
            // Metadata is always GZIP-compressed whatever the configured compression type, so
            // LoadMetadata and SaveMetadata must stay symmetric.
            IStringCompressionUtility statFileCompressionUtility = new StringCompressionUtility();
            string sUncompressedJSONObject = statFileCompressionUtility.UnCompress(sJSONMetadata);

            //create the metadata object
            RenrenorFileSystemMetadata pMetadata = new RenrenorFileSystemMetadata();
            // Parses into a fresh object, so entries are never merged with any existing metadata.
            pMetadata.FromJson(sUncompressedJSONObject);

            return pMetadata;
        }

        /// <summary>
        /// Save the file system's metadata.
        /// </summary>
        /// <returns><c>true</c>, if metadata was saved, <c>false</c> otherwise.</returns>
        protected bool SaveMetadata()
        {
            if (m_pFileSystemImplementation == null)
            {
                throw new NoFileSystemImplementationException("[RenrenorFileSystem] To save the metadata an IFileSystemImplementation must be registered!");
            }

            // The whole metadata is rewritten on every save; the cost grows with the number of
            // registered files.
            string sMetadataJSON = m_pMetadata.ToJson();
            IStringCompressionUtility statFileCompressionUtility = new StringCompressionUtility();
            string sCompressedJSONObject = statFileCompressionUtility.Compress(sMetadataJSON);
            // The result reports only the implementation's save result.
            return m_pFileSystemImplementation.SaveFile(MetadataFileConfig, sCompressedJSONObject);
        }
    }
}
