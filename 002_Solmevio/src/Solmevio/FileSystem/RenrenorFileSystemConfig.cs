using UnityEngine;

namespace Solmevio.FileSystem
{
    /// <summary>
    /// Solmevio file system configuration.
    /// </summary>
    public class RenrenorFileSystemConfig
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Solmevio.FileSystem.RenrenorFileSystemConfig"/> class.
        /// </summary>
        /// <param name="bUseFileValidation">If set to <c>true</c> the file system will validate save/loaded files using the secret key.
        /// This basically confirms that no offline changes were made to the files.</param>
        /// <param name="sPublicKey">Public key for use for the validation.</param>
        /// <param name="sCompressionType">Compression type.</param>
        /// <param name="sHashType">Hash type. MD5, SHA_1, NONE.</param>
        /// <param name="sMetadataPath">Desired path to save the file metadata.</param>
        public RenrenorFileSystemConfig(bool bUseFileValidation, string sPublicKey, CompressionType sCompressionType = CompressionType.NONE, HashType sHashType = HashType.NONE, string sMetadataPath = "meta/")
        {
            // UseFileValidation and PublicKey have private setters, so they are fixed once
            // constructed; compression, hash type and path can change at runtime.
            UseFileValidation = bUseFileValidation;
            // The same key must be used on load as on save, or every validated load fails.
            PublicKey = sPublicKey;
            StringCompressionType = sCompressionType;
            HashType = sHashType;
            // Default is "meta/", so the metadata file name becomes "meta/renrenor_fs" with extension
            // "meta".
            MetadataPath = sMetadataPath;
        }

        /// <summary>
        /// Gets or sets the file system's metadata file save path.
        /// Example: Save/Load Directory/crazyshit/meta/ try to always end paths with '/'
        /// </summary>
        /// <value>The path to save the metadata file.</value>
        public string MetadataPath { get; set; }

        /// <summary>
        /// Gets the string compression type.
        /// </summary>
        /// <value>The type of the string compression.</value>
        public CompressionType StringCompressionType { get; set; }

        /// <summary>
        /// Gets the type of the hash.
        /// </summary>
        /// <value>The type of the hash.</value>
        public HashType HashType { get; set; }


        /// <summary>
        /// Flag for whether or not to check a file's validity against the secret key the metadata holds.
        /// This is done by hashing the content of the file and comparing it to the one stored in the file system metadata.
        /// </summary>
        /// <value><c>true</c> if is file system checking secret key; otherwise, <c>false</c>.</value>
        public bool UseFileValidation { get; private set; }

        /// <summary>
        /// The file system's public key.
        /// </summary>
        /// <value>The public key.</value>
        public string PublicKey { get; private set; }
    }
}
