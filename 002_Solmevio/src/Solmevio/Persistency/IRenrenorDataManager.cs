/*
 * Storage backend for IRenrenorModel records. It connects with a string config map, then inserts,
 * saves and deletes models. Insert returns a long and the others return bool. Find and GetOne
 * build typed models from a condition string plus positional parameters, and ExecuteQuery returns
 * a single string-to-string map.
 */
using Solmevio.Crypto;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Solmevio.Persistency
{
	public interface IRenrenorDataManager
	{
		bool Connect(Dictionary<string, string> dConfig);
		void Disconnect();
		void SetConfig(Dictionary<string, string> dConfig);
		bool IsConnected();
		long Insert(IRenrenorModel pModel);
		bool Delete(IRenrenorModel pModel);
		bool Save(IRenrenorModel pModel);
		List<T> Find<T>(string sCondition, params string[] vParameters) where T : IRenrenorModel, new();
		T GetOne<T>(string sCondition, params string[] vParameters) where T : IRenrenorModel, new();
		UnityEngine.Object Query(string sQuery);
		Dictionary<string, string> ExecuteQuery(string sQuery, params string[] vParameters);
	}
}
