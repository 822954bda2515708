/*
 * Reads, writes and deletes files and directories under Unity's persistent data path, resolving
 * every relative name through GetPath. String loads and saves go through ByteConversor, which
 * decrypts or encrypts when asked, and the overloads without a flag use the static
 * USE_CRYPTED_FILES switch. Loads return null for a missing or unreadable file. Saves and deletes
 * report success as a bool and log failures through Unity's Debug instead of throwing. The
 * wrappers in the native region take paths as given.
 */
using UnityEngine;
using System.IO;
using System;

namespace Solmevio.Utils
{
    public class FileUtility{

        /// <summary>
        /// The flagless LoadFile and SaveFile overloads read this at every call, so changing it at
        /// runtime affects later calls; a file must be read with the same setting it was written
        /// with.
        /// </summary>
        public static bool USE_CRYPTED_FILES = true;

        #region Native File Access
        /// <returns>         
        /// The file content.
        /// </returns>
        /// <param name="sFilePath">
        /// The file path.
        /// </param>
        static public byte[] ReadAllBytes(string sFilePath)
        {
            return File.ReadAllBytes(sFilePath);
        }//method                

        static public bool Exists(string sFilePath)
        {
            return File.Exists(sFilePath);
        }//method

        static public bool ExistsFile(string sFileName)
        {
            string sPath = GetPath(sFileName);
            return File.Exists(sPath);
        }//method

        /// <summary>
        /// The first argument is used as the full file path, and an existing file is overwritten.
        /// </summary>
        static public void WriteAllBytes(string sFileContent, byte[] pBytes)
        {
            File.WriteAllBytes(sFileContent, pBytes);
        }//method

        static public void Delete(string sFileContent,bool b = false)
        {
            File.Delete(sFileContent);
        }//method


        #endregion

        #region public static string LoadFile(string pFileName)
        public static string LoadFile(string sFileName)
        {
            return LoadFile(sFileName,USE_CRYPTED_FILES);
        }//method

        public static string LoadFile(string sFileName, bool bCrypt)
        {
            // A null buffer, from a missing or unreadable file, skips conversion and yields null;
            // decryption failures inside ByteToString also yield null.
            byte[] buffer = LoadFileBytes(sFileName, bCrypt);

            string sData = null;

            if (buffer != null)
            {
                sData = ByteConversor.ByteToString(buffer, bCrypt);
            }

            return sData;
        }//method

        public static byte[] LoadFileBytes(string sFileName, bool bCrypt)
        {
            try
            {
                // A missing file returns null without logging, while read errors are logged and
                // also return null.
                if (!Exists(GetPath(sFileName)))
                {
                    return null;
                }

                byte[] buffer = ReadAllBytes(GetPath(sFileName));

                return buffer;
            }
            catch (Exception e)
            {
                Debug.Log("error on load file path[" + GetPath(sFileName) + "] ex[" + e.Message + "]");
                return null;
            }
        }//method
        #endregion

        #region public static void SaveFile(string sFileName, byte[] pData)
        public static bool SaveFile(string sFileName, byte[] vBinaryData, bool bCrypt)
        {
            bool bSuccess = false;
            
            try
            {
                // The byte overload catches and logs its own exceptions and returns false on
                // failure.
                bSuccess = SaveFile(sFileName, vBinaryData);
            }
            catch (IOException e)
            {
                Debug.LogError("IO Exception Thrown! Error msg:\n" + e.Message);
            }
            catch(Exception e)
            {
                Debug.LogError("Exception when Saving File["+GetPath(sFileName)+"]  exception["+e.Message+"]");
            }


            return bSuccess;
        }//method

        /// <summary>
        /// Cria um arquivo e se houver já, sobrescreve a data do arquivo.
        /// </summary>
        /// <param name="sFileName">sFileName</param>
        /// <param name="sData">sData</param>
        public static bool SaveFile(string sFileName, string sData)
        {
            return SaveFile(sFileName, sData, USE_CRYPTED_FILES);
        }

        public static bool SaveFile(string sFileName, string sData, bool bCrypt)
        {
            // Null data, or an encryption failure, produces a null array, which the byte overload
            // counts as success without writing anything.
            byte[] vBinaryData = ByteConversor.StringToByte(sData, bCrypt);

            return SaveFile(sFileName, vBinaryData);
        }//method

        /// <summary>
        /// Save a File binary and if exisis overwrites it.
        /// </summary>
        /// <parameter type="string" name="sFileName">the complete file path with name and extesion where will be saved</parameter>>
        /// <parameter type="byte[]" name="binaryData">the binary content you want save</parameter>>
        /// <returns returnType="bool">Return true if was successfully</returns>
        public static bool SaveFile(string sFileName, byte[] binaryData)
        {
            bool bSuccess = false;
            
            try
            {
                // Null content counts as nothing to write and is reported as success, and any
                // existing file is left untouched.
                if (binaryData == null)
                {
                    bSuccess = true;
                }
                else
                {
                    string sFilePath = GetPath(sFileName);
                    string sDirectoryPath = System.IO.Path.GetDirectoryName(sFilePath);

                    // Creating missing parent folders first lets a name such as saves/slot1.dat be
                    // written on first use, where File.WriteAllBytes alone would throw
                    // DirectoryNotFoundException.
                    if (!Directory.Exists(sDirectoryPath))
                    {
                        Directory.CreateDirectory(sDirectoryPath);
                    }

                    WriteAllBytes(sFilePath, binaryData);

                    bSuccess = true;
                }
                    
            }
            catch (IOException e)
            {
                // IOException is caught before the general handler because it derives from
                // Exception; both handlers leave bSuccess false.
                Debug.LogError("Seems that does not have enough memory to save things! Error msg:\n" + e.Message);
            }
            catch (Exception e)
            {
                Debug.LogError("Exception when Saving File[" + GetPath(sFileName) + "]  exception[" + e.Message + "]");
            }
            
            return bSuccess;
        }//method
        #endregion

        #region public static bool DeleteFile(string pFileName )
        public static bool DeleteFile(string sFileName)
        {
            try
            {
                // A missing file only logs a warning and still returns true; the method returns
                // false only when an exception occurs.
                if (!File.Exists(GetPath(sFileName)))
                {
                    Debug.LogWarning("The file you are trying to delete doesn't exist.");
                }
                else
                {
                    File.Delete(GetPath(sFileName));
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                Debug.LogError("An error occurred while deleting the file.");
            }

            return false;
        }//method
        #endregion

        #region public static bool DeleteDirectory(string sFileDirectory)
        public static bool DeleteDirectory(string sFileDirectory)
        {
 
            try
            {
                string sDirectory = GetPath(sFileDirectory);
                if (!Directory.Exists(sDirectory))
                {
                    Debug.LogWarning("The directory you are trying to delete doesn't exist.");
                }
                else
                {
                    // The recursive flag removes all files and subfolders; a missing directory
                    // logs a warning and still returns true.
                    Directory.Delete(sDirectory,true);
                }
                
                return true;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                Debug.LogError("An error occurred while deleting the directory.");
            }

            return false;
        }//method
        #endregion

        #region public static string GetPath(string sFullName)
        public static string GetPath(string sFullName)
        {
            // Appends the name to the persistent data path, so saves/slot1.dat becomes the
            // persistent data path followed by saves/slot1.dat; with a rooted name, Path.Combine
            // returns that name alone.
            return Path.Combine(GetPersistentDataPath(), sFullName);
        }
        #endregion

        #region public static string GetPersistentDataPath()
        public static string GetPersistentDataPath()
        {
            // Because of the trailing slash, Path.Combine adds no separator of its own.
            return Application.persistentDataPath+"/";
        }//method
        #endregion

    }//class

}
