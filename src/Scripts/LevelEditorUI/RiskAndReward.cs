/*
 * Serialisable settings for a risk-and-reward level tied to one cohort and a zero-based level
 * range. Changing the cohort name or the range rebuilds replacePositions, which holds a key
 * joining cohort name and level for each level in the range, all valued 0. Start and End give the
 * range one-based, while RRLayerNb and LayerNumbers resize the lists of layer indices and random
 * counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RiskAndReward
{
    [SerializeField]
    private string cohortName;
    public int cohortIndex;
    [SerializeField]
    private int min;
    [SerializeField]
    private int max;
    public bool layersFoldOut;
    public bool positionsFoldOut;
    public bool previewLevelsFoldOut;
    public bool endlessRRLevel;

    public List<string> rrLayers;
    public List<int> rrLayerIndex;
    public Dictionary<string, int> replacePositions;

    public string rrLevelName;
    public int rrLevelStep;
    [SerializeField]
    private float rrLevelPercentage;
    [SerializeField]
    private int layerNb;
    public int rrLevelCohortIndex;
    public List<int> layersRandom;

    [SerializeField]
    private int rrLayerNb;

    public RiskAndReward()
    {
        rrLayers = new List<string>();
        rrLayerIndex = new List<int>();
        replacePositions = new Dictionary<string, int>();
        layersRandom = new List<int>();
    }

    public string CohortName
    {
        get { return cohortName; }
        set
        {
            if (value != cohortName)
            {
                cohortName = value;
                UpdatePositions();
            }
        }
    }

    public float RRLevelPercentage
    {
        get { return rrLevelPercentage; }
        set
        {
            // Capped at 100 from above only; negative values pass through.
            rrLevelPercentage = Mathf.Min(100, value);
        }
    }

    public int Start
    {
        // One-based view of min, e.g. setting Start 1 stores Min 0; values below 1 also give Min
        // 0.
        get { return Min + 1; }
        set
        {
            Min = Mathf.Max(0, value - 1);
        }
    }

    public int End
    {
        get { return Max + 1; }
        set
        {
            Max = Mathf.Max(0, value - 1);
        }
    }

    public int Min
    {
        get { return min; }
        set
        {
            if (value != min)
            {
                min = value;

                // Positions are rebuilt only while min is not above max; an inverted range keeps
                // the previous keys until it is corrected.
                if (min <= max)
                {
                    UpdatePositions();
                }
            }
        }
    }

    public int Max
    {
        get { return max; }
        set
        {
            if (value != max)
            {
                max = value;

                if (min <= max)
                {
                    UpdatePositions();
                }
            }
        }
    }

    public int RRLayerNb
    {
        get { return rrLayerNb; }
        set
        {
            if (value != rrLayerNb)
            {
                // Grows by appending index 0 and shrinks from the end, taking rrLayerNb rather
                // than the list's Count as the current size.
                if (value > rrLayerNb)
                {
                    for (int i = rrLayerNb; i < value; i++)
                    {
                        rrLayerIndex.Add(0);
                    }
                }
                else if (value < rrLayerNb)
                {
                    rrLayerIndex.RemoveRange(value, rrLayerNb - value);
                }

                rrLayerNb = value;
            }
        }
    }

    public int LayerNumbers
    {
        get { return layerNb; }
        set
        {
            if (layerNb != value)
            {
                layerNb = value;
                layersRandom.Clear();
                // Any change resets every random count to 1, e.g. 4 gives four 1s.
                for (int i = 0; i < value; i++)
                {
                    layersRandom.Add(1);
                }
            }
        }
    }

    public void UpdatePositions()
    {
        replacePositions.Clear();
        for (int i = min; i <= max; i++)
        {
            // Keys join cohort name and level index, e.g. cohort A with range 2 to 4 gives A_2,
            // A_3 and A_4.
            if (!replacePositions.ContainsKey(cohortName + "_" + i))
            {
                replacePositions.Add(cohortName + "_" + i, 0);
            }
        }
    }
}
