/*
 * Keeps one System.Random per string key, created on first use and shared statically, and draws
 * floats in a range from that key's generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KeyBasedRandom
{
	public static Dictionary<string, System.Random> m_Randons = new Dictionary<string, System.Random>();
	public static float Rand(string sKey, float fMin, float fMax)
	{
		if(!m_Randons.ContainsKey(sKey)){m_Randons.Add(sKey, new System.Random());}
		System.Random pRand = null;
		m_Randons.TryGetValue(sKey, out pRand);
		if(pRand!= null){
			// NextDouble lies in [0, 1), so with fMin 2, fMax 6 and a draw of 0.5 the result is 4.
			return (float)(fMin + (pRand.NextDouble() * (fMax - fMin)));
		}
		Debug.LogError("Didn't find Random fro key["+sKey+"]");
		return UnityEngine.Random.Range(fMin, fMax);
	}
}
