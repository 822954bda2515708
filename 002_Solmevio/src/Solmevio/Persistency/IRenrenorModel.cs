/*
 * A persistable record. It names its table and primary key, lists all or only changed fields,
 * loads from a string map and reads fields as string or int. It can save, insert and delete
 * itself, and holds a data manager and an encryption provider that are set from outside.
 */
using Solmevio.Crypto;
using System.Collections.Generic;
namespace Solmevio.Persistency
{
	public interface IRenrenorModel
	{
		string GetPrimaryKey();
		string GetTableName();
		List<string> GetFields(bool bOnlyChanged);
		bool Load(Dictionary<string, string> dData);
		string GetString(string sField);
		int GetInt(string sField);
		bool Save();
		long Insert();
		bool Delete();
		void SetDataManager(IRenrenorDataManager pManager);
		void SetEncryptionProvider(IEncryption pEncryption);
		void LoadDefaultData();
		void PrepareforInsert();
		void PrepareforSave();
	}
}
