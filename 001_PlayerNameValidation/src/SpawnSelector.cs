/*
 * Chooses the next spawn name from a set of XML-configured rules, one of which is current at a
 * time. The current rule is found by CurrentSelectorRuleName on first access. Each rule lazily
 * picks its selection mode, preferring the probability config over the sequence list, and
 * initializes it with the rule's name. GetNext asks that mode for a name and falls back to
 * "Default". ChangeRuleName and ResetRuleName switch rules while remembering the name in use
 * before the first switch.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class SpawnSelector
{
	[System.Serializable]
	public class SelectorRule
	{
		[XmlAttribute]
		public string Name;
	    [XmlAttribute]
		public int MinDistanceCooldown;
		[XmlAttribute]
		public int MaxDistanceCooldown;
		[XmlAttribute]
		public string RandomMode;
		
		//Selection Modes
		public SelectionModeByProbability PlatformProbabilityConfig;
		public SelectionModeBySequenceList PlatformSequenceList;
		
		public PlatformGeneralData PlatformGeneralData;
		
		public void Reset(){
			if(PlatformProbabilityConfig != null){PlatformProbabilityConfig.Reset();}
			if(PlatformSequenceList != null){PlatformSequenceList.Reset();}
			if(m_pCurrentSelectionMode != null){m_pCurrentSelectionMode.Reset();}
		}
		
		/// <summary>
		/// Private, so XmlSerializer does not write it; the getter below rebuilds it from the
		/// configs on first read.
		/// </summary>
		SelectionModBase m_pCurrentSelectionMode;
		[XmlIgnore]
		public SelectionModBase CurrentSelectionMode
		{
			get{
				if(m_pCurrentSelectionMode == null){
					if(PlatformProbabilityConfig != null){CurrentSelectionMode = PlatformProbabilityConfig;}	
					else if(PlatformSequenceList != null){CurrentSelectionMode = PlatformSequenceList;}
				}
				
				return m_pCurrentSelectionMode;
			}
			internal set{
				m_pCurrentSelectionMode = value;
				// Initialization with the rule's Name happens on assignment, before the getter
				// first returns the mode.
				m_pCurrentSelectionMode.Initialize(Name);
			}
		}
	}
	
	[XmlAttribute]
	public string CurrentSelectorRuleName;
	private string OriginalSelectorRuleName = null;
	
	public SelectorRule[] SelectorRuleList;
	
	SelectorRule m_pCurrentSelectorRule = null;
	public SelectorRule CurrentSelectorRule{
		get{
			if(m_pCurrentSelectorRule == null){
				CurrentSelectorRule = FindRule(CurrentSelectorRuleName);
			}
			return m_pCurrentSelectorRule;
		}
		set{
			m_pCurrentSelectorRule = value;
		}
	}
	
	public bool HasRuleWithName(string sRuleName)
	{
		foreach(SelectorRule pRule in SelectorRuleList){
			if(pRule.Name == sRuleName){return true;}
		}
		return false;
	}
	
	public void ChangeRuleName(string sNewName)
	{
		// Captured only on the first change, so ResetRuleName returns to the rule configured
		// before any switch, even after several changes.
		if(OriginalSelectorRuleName == null){
			OriginalSelectorRuleName = CurrentSelectorRuleName;
		}
		
		SelectorRule findRule = FindRule(sNewName);
		
		if(findRule == null){
			Debug.LogError("Didn't find rule name ["+sNewName+"] not changing...");
			return;
		}
		
		CurrentSelectorRuleName = sNewName;
		CurrentSelectorRule = findRule;
	}
	
	public void ResetRuleName()
	{
		if(OriginalSelectorRuleName == null){
			OriginalSelectorRuleName = CurrentSelectorRuleName;
		}
		
		ChangeRuleName(OriginalSelectorRuleName);
	}
	
	private SelectorRule FindRule(string sRuleName){
		foreach(SelectorRule pRule in SelectorRuleList){
			if(pRule.Name == sRuleName){return pRule;}
		}
		// An unknown name falls back to the first rule; an empty SelectorRuleList makes this index
		// throw.
		return SelectorRuleList[0];
	}
	
	public string GetNext(int iCurrentLevel)
	{
		string sResult = CurrentSelectorRule.CurrentSelectionMode.GetNext(iCurrentLevel);
		if(sResult == null){return "Default";}
		return sResult;
	}
	
	public void Reset(){
		// Does nothing until CurrentSelectorRule has been read or set, because the rule is
		// resolved lazily.
		if(m_pCurrentSelectorRule != null){m_pCurrentSelectorRule.Reset();}
	}
}
