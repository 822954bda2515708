/*
 * A spawn spot with its own spawn chance and a list of configs, chosen either by per-level weights
 * or by title.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Solmevio.Editors;
using MovementEffects;

public class Spot : MonoBehaviour, IEditorSerializable
{
    public string title;
    public float probability;
    [SerializeField]
    private List<Config> configs;

    protected Transform _cachedTransform;

    public Transform cachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    void Awake()
    {
    }

    public bool ShouldSpawn()
    {
        // Random.value lies between 0 and 1, so a probability of 1 or more always passes.
        return UnityEngine.Random.value <= probability;
    }

    public Config PickConfig(string level)
    {
        // Weights 2, 0, 3 give a total of 5. A draw of 0 or 1 picks the first config and 2 to 4
        // picks the third, so a config with weight 0 is never picked.
        int total = 0;
        configs.ForEach(c =>
        {
            total += c.GetWeight(level).weight;
        });

        if(total == 0)
        {
            // When every weight is 0, the pick is uniform over all configs.
            return configs[UnityEngine.Random.Range(0, configs.Count)];
        }
        else
        {
            int probSum = 0;
            int random = UnityEngine.Random.Range(0, total);
            foreach(var c in configs)
            {
                probSum += c.GetWeight(level).weight;
                if (random < probSum)
                {
                    return c;
                }
            }
        }

        return null;
    }

    public Config GetConfig(string title)
    {
        foreach(var c in configs)
        {
            // The first config with a matching title is returned; if none matches, the result is
            // null.
            if (title == c.title)
            {
                return c;
            }
        }
        return null;
    }

    public List<Config> GetConfigs()
    {
        return configs;
    }

    //Editor only

    public void SerializeInEditor()
    {

    }
}
