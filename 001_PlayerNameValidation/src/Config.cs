/*
 * Holds level weights and Draw references edited in the inspector. SerializeInEditor copies each
 * Weight into dictionaryList under its level name, and it gathers every Draw among the children,
 * inactive ones included, into draws. GetWeight then looks a level up in that list. The list form
 * is kept because Unity serializes lists but not Dictionary fields.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Solmevio.Editors;

public class Config : MonoBehaviour, IEditorSerializable
{
    public string title;
    public List<Weight> weights;

    [SerializeField]
    List<Draw> draws;

    [SerializeField]
    List<WeightList> dictionaryList;

    [SerializeField]
    List<PickupData> PickupDataList;

    Dictionary<string, Weight> dictionary;


    public List<Draw> Draws
    {
        get { return draws; }
    }

    void Awake()
    {
    }

    /// <summary>
    /// Searches dictionaryList in order by name, so with duplicate level names the earlier Weight
    /// wins.
    /// </summary>
    public Weight GetWeight(string level)
    {
        for (int i = 0; i < dictionaryList.Count; i++)
        {
            if (dictionaryList[i].name == level)
                return dictionaryList[i].weight;
        }

        return dictionary[level];
    }

    public void SerializeInEditor()
    {
        // Rebuilt from scratch on each call, so weights removed from the inspector list drop out
        // too.
        dictionaryList = new List<WeightList>();
        foreach (Weight w in weights)
        {
            dictionaryList.Add(new WeightList(w.level, w));
        }

        draws = GetComponentsInChildren<Draw>(true).ToList();
    }


    [ContextMenu("Copy PickupData from Draw instances")]
    public void CopyDrawData()
    {
        Draw[] pDraws = GetComponentsInChildren<Draw>(true);
        PickupDataList = new List<PickupData>();
    }

    public void LoadDraws()
    {
        foreach (WeightList w in dictionaryList)
        {
            GameObject go = new GameObject(w.name, typeof (Draw));
            Draw pDraw = go.GetComponentInChildren<Draw>(); 
        }
    }

    [System.Serializable]
    public class Weight
    {
        public string level;
        public int weight;
    }

    [System.Serializable]
    public class WeightList
    {
        public string name;
        public Weight weight;

        public WeightList(string sName, Weight w)
        {
            weight = w;
            name = sName;
        }
    }
}
