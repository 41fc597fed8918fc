/*
 * Serialisable editor settings for generating one cohort of levels: level count, layer-type slots,
 * respiro spacing, level intervals and easy, medium and hard percentage curves. Setting
 * numberOfLevels keeps lockedLevels at one flag per level, rebuilds the three curves over level
 * indices 0 to count - 1 and reclamps every interval to the new count. Per-level queries find the
 * first interval containing the level and turn curve percentages into layer counts, and three
 * validation methods check interval overlap, interval totals and that each percentage set sums to
 * 100. IntervalInfo holds one one-based range of levels and its random layer counts.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CohortGeneratorInfo
{
    [HideInInspector]
    public string cohortName;
    [SerializeField]
    public List<int> layerTypesIndex;
    [SerializeField]
    public int respiroStep;
    [SerializeField]
    public int respiroSize;
    [SerializeField]
    public bool uniqueLayersLevel;
    [SerializeField]
    public bool repeatStartEnd;
    [SerializeField]
    public bool levelDistribution;
    [SerializeField]
    public List<IntervalInfo> intervalList;
    [SerializeField]
    public bool foldOut;
    [SerializeField]
    public int loadFromIndex;
    [SerializeField]
    public string alternativeLevel;
    [SerializeField]
    public int alternativeFreq;
    /// <summary>
    /// Each curve maps a zero-based level index to that difficulty's percentage of layers, linear
    /// from its start to its end value; the level-count and percentage setters rebuild it.
    /// </summary>
    [SerializeField]
    private AnimationCurve easyCurve;
    [SerializeField]
    private AnimationCurve mediumCurve;
    [SerializeField]
    private AnimationCurve hardCurve;
    [SerializeField]
    private float startEasyPercentage;
    [SerializeField]
    private float startMediumPercentage;
    [SerializeField]
    private float startHardPercentage;
    [SerializeField]
    private float endEasyPercentage;
    [SerializeField]
    private float endMediumPercentage;
    [SerializeField]
    private float endHardPercentage;
    [SerializeField]
    private int layerTypesNb;
    /// <summary>
    /// Not serialised; IsRespiroLevel updates it, so its results depend on which levels were
    /// queried before.
    /// </summary>
    private int lastRespiroStep;
    [SerializeField]
    private int nol;
    [SerializeField]
    private int intervalNb;

    [SerializeField]
    public List<bool> lockedLevels = new List<bool>();

    public CohortGeneratorInfo(string cn)
    {
        cohortName = cn;
        // Goes through the setter, but nol is already 0, so nothing runs and lockedLevels stays
        // empty.
        numberOfLevels = 0;
        layerTypesNb = 0;
        layerTypesIndex = new List<int>();
        intervalList = new List<IntervalInfo>();
    }

    [SerializeField]
    public int numberOfLevels
    {
        get { return nol; }
        set
        {
            if (nol != value)
            {
                nol = value;
                UpdateCurves();

                // Growing appends false flags; shrinking drops the tail, e.g. 10 to 7 removes
                // entries 7 to 9.
                if (value > lockedLevels.Count)
                {
                    for (int i = lockedLevels.Count; i < value; i++)
                    {
                        lockedLevels.Add(false);
                    }
                }
                else if (value < lockedLevels.Count)
                {
                    int toRemove = lockedLevels.Count - value;
                    lockedLevels.RemoveRange(value, toRemove);
                }

                // Each interval gets the new count as its clamp limit so its Min and Max stay
                // within 1 to nol.
                foreach (IntervalInfo intervalInfo in intervalList)
                {
                    intervalInfo.UpdateMaxLength(nol);
                }
            }
        }
    }

    private void UpdateCurves()
    {
        // x runs over zero-based level indices, e.g. nol 11, start 60, end 20: level 5 evaluates
        // to 40.
        easyCurve = AnimationCurve.Linear(0f, startEasyPercentage, nol - 1, endEasyPercentage);
        mediumCurve = AnimationCurve.Linear(0f, startMediumPercentage, nol - 1, endMediumPercentage);
        hardCurve = AnimationCurve.Linear(0f, startHardPercentage, nol - 1, endHardPercentage);
    }

    public int LayerTypesNb
    {
        get { return layerTypesNb; }
        set
        {
            if (value != layerTypesNb)
            {
                // A changed count discards every chosen index, e.g. going from 3 to 4 slots gives
                // four zeros, not the old three plus one.
                layerTypesIndex.Clear();
                for (int i = 0; i < value; i++)
                {
                    layerTypesIndex.Add(0);
                }

                layerTypesNb = value;
            }
        }
    }

    public float StartEasy
    {
        get { return startEasyPercentage; }
        set
        {
            if (value != startEasyPercentage)
            {
                // All six percentage setters follow this pattern: rebuild only their own
                // difficulty's curve from the new endpoint and the stored other endpoint, then
                // store the value.
                easyCurve = AnimationCurve.Linear(0f, value, nol - 1, endEasyPercentage);
                startEasyPercentage = value;
            }
        }
    }

    public float EndEasy
    {
        get { return endEasyPercentage; }
        set
        {
            if (value != endEasyPercentage)
            {
                easyCurve = AnimationCurve.Linear(0f, startEasyPercentage, nol - 1, value);
                endEasyPercentage = value;
            }
        }
    }

    public float StartMedium
    {
        get { return startMediumPercentage; }
        set
        {
            if (value != startMediumPercentage)
            {
                mediumCurve = AnimationCurve.Linear(0f, value, nol - 1, endMediumPercentage);
                startMediumPercentage = value;
            }
        }
    }

    public float EndMedium
    {
        get { return endMediumPercentage; }
        set
        {
            if (value != endMediumPercentage)
            {
                mediumCurve = AnimationCurve.Linear(0f, startMediumPercentage, nol - 1, value);
                endMediumPercentage = value;
            }
        }
    }

    public float StartHard
    {
        get { return startHardPercentage; }
        set
        {
            if (value != startHardPercentage)
            {
                hardCurve = AnimationCurve.Linear(0f, value, nol - 1, endHardPercentage);
                startHardPercentage = value;
            }
        }
    }

    public float EndHard
    {
        get { return endHardPercentage; }
        set
        {
            if (value != endHardPercentage)
            {
                hardCurve = AnimationCurve.Linear(0f, startHardPercentage, nol - 1, value);
                endHardPercentage = value;
            }
        }
    }

    public int IntervalNb
    {
        get { return intervalNb; }
        set
        {
            // New intervals get the current level count as their clamp limit; shrinking removes
            // intervals from the end.
            if (value > intervalList.Count)
            {
                for (int i = intervalList.Count; i < value; i++)
                {
                    intervalList.Add(new IntervalInfo(numberOfLevels));
                }
            }
            else if (value < intervalList.Count)
            {
                int toRemove = intervalList.Count - value;
                intervalList.RemoveRange(value, toRemove);
            }

            // After this setter intervalNb equals intervalList.Count; AreIntervalsOverlapping
            // loops up to IntervalNb when it indexes the list.
            intervalNb = value;
        }
    }

    public int GetNbOfLayersByInterval(int levelIndex)
    {
        // levelIndex is zero-based; ContainsIndex adds 1 before comparing with the one-based
        // range, and the first matching interval wins.
        foreach (IntervalInfo info in intervalList)
        {
            if (info.ContainsIndex(levelIndex))
            {
                return info.Length;
            }
        }

        // -1 means no interval contains the level.
        return -1;
    }

    public int GetNbOfRandomLayers(int levelIndex, int layerIndex)
    {
        IntervalInfo info = GetIntervalByLevel(levelIndex);
        if (info == null)
        {
            // A level outside every interval defaults to one random layer.
            return 1;
        }

        return info.GetRandomLayersNb(layerIndex);
    }

    public IntervalInfo GetIntervalByLevel(int level)
    {
        foreach (IntervalInfo info in intervalList)
        {
            if (info.ContainsIndex(level))
            {
                return info;
            }
        }

        return null;
    }

    public void GetComplexity(int currentLevel, ref int _easy, ref int _medium, ref int _hard)
    {
        float easyCoeff = easyCurve.Evaluate(currentLevel);
        float mediumCoeff = mediumCurve.Evaluate(currentLevel);
        float hardCoeff = hardCurve.Evaluate(currentLevel);

        // Layer count of the level's interval; this local hides the nol field.
        int nol = GetNbOfLayersByInterval(currentLevel);

        // Results are running totals: 10 layers at 50/30/20 % give 5, 8, 10; with ceilings, 7
        // layers give 4, 7, 9.
        _easy = Mathf.CeilToInt((easyCoeff / 100f) * nol);
        _medium = _easy + Mathf.CeilToInt((mediumCoeff / 100f) * nol);
        _hard = _medium + Mathf.CeilToInt((hardCoeff / 100f) * nol);

        Debug.Log("Level: " + currentLevel + " EASY coef: " + easyCoeff + " MEDIUM coef: " + mediumCoeff + " HARD coef: " + hardCoeff);
        Debug.Log("Level: " + currentLevel + " EASY: " + _easy + " MEDIUM: " + _medium + " HARD: " + _hard);
    }

    public void GetComplexityNumber(int currentLevel, ref int _easy, ref int _medium, ref int _hard)
    {
        float easyCoeff = easyCurve.Evaluate(currentLevel);
        float mediumCoeff = mediumCurve.Evaluate(currentLevel);
        float hardCoeff = hardCurve.Evaluate(currentLevel);

        int nol = GetNbOfLayersByInterval(currentLevel);

        _easy = Mathf.CeilToInt((easyCoeff / 100f) * nol);
        // Unlike GetComplexity these are separate counts, not running totals: 10 layers at
        // 50/30/20 % give 5, 3, 2.
        _medium = Mathf.CeilToInt((mediumCoeff / 100f) * nol);
        _hard = Mathf.CeilToInt((hardCoeff / 100f) * nol);

        Debug.Log("Complexity Nb Level: " + currentLevel + " EASY: " + _easy + " MEDIUM: " + _medium + " HARD: " + _hard);
    }

    public bool IsRespiroLevel(int currentLevel)
    {
        if (respiroStep == 0)
        {
            return false;
        }
        else if (respiroStep == 1)
        {
            // Step 1: odd level indices are respiro levels.
            return currentLevel % 2 == 0 ? false : true;
        }
        else
        {
            // A multiple of the step starts a run covering it and the next respiroSize levels,
            // e.g. step 5, size 2, queried in order: levels 0 to 2, 5 to 7, 10 to 12.
            if (currentLevel % respiroStep == 0)
            {
                lastRespiroStep = currentLevel;
            }

            return currentLevel >= lastRespiroStep && currentLevel <= lastRespiroStep + respiroSize;
        }
    }

    public bool AreIntervalsOverlapping(ref string error)
    {
        int currentLevel = -1;

        // Only neighbours in list order are compared: an interval overlaps if the previous Max
        // lies inside its range, e.g. [1,5] then [5,9].
        for (int i = 0; i < IntervalNb; i++)
        {
            if (currentLevel != -1 && currentLevel >= intervalList[i].Min && currentLevel <= intervalList[i].Max)
            {
                error = "Interval " + (i - 1) + " is overlapping with interval " + i;
                return true;
            }

            currentLevel = intervalList[i].Max;
        }

        return false;
    }

    public bool IsPercentageFull(ref string error)
    {
        // Rounding to three decimals lets float noise such as 99.9999 count as 100.
        float percentageStart = Mathf.Round((StartEasy + StartMedium + StartHard) * 1000f) / 1000f;
        float percentageEnd = Mathf.Round((EndEasy + EndMedium + EndHard) * 1000f) / 1000f;

        if (percentageStart == 100 && percentageEnd == 100)
        {
            error = string.Empty;
            return true;
        }

        if (percentageStart < 100 || percentageStart > 100)
        {
            error = "The start difficulty percentage is not 100";
            return false;
        }

        if (percentageEnd < 100 || percentageEnd > 100)
        {
            error = "The end difficulty percentage is not 100";
            return false;
        }

        return false;
    }

    public bool IsIntervalCorrect(ref string error)
    {
        int sumIntervals = 0;
        foreach (IntervalInfo info in intervalList)
        {
            // Levels are counted inclusively, e.g. Min 1, Max 10 is 10 levels; the total must
            // equal the level count exactly.
            int length = info.Max - info.Min;
            sumIntervals += (length + 1);
        }

        // error is set whether or not the totals match; it is meaningful only when false is
        // returned.
        error = "Check the intervals, looks like you want to create more levels than there are in the interval";
        return sumIntervals == nol;
    }
}

/// <summary>
/// One one-based range of levels, clamped to 1 to maxLength, with a layer count and one random
/// count per layer.
/// </summary>
[Serializable]
public class IntervalInfo
{
    [SerializeField]
    private int min;
    [SerializeField]
    private int max;
    /// <summary>
    /// Clamp limit for Min and Max, taken from the cohort's level count.
    /// </summary>
    [SerializeField]
    private int maxLength;
    [SerializeField]
    private int layerNb;
    /// <summary>
    /// Random layer count per layer position; the LayerNumbers setter rebuilds it as all 1s.
    /// </summary>
    public List<int> layersRandom;
    public int selectedSkin;
    public bool isEndless;

    public IntervalInfo(int levelLength)
    {
        layersRandom = new List<int>();

        maxLength = levelLength;
        Min = 1;
        Max = 1;
        isEndless = false;
    }

    public int Min
    {
        get { return min; }
        set
        {
            if (min != value)
            {
                // Stored clamped to 1 to maxLength, e.g. with 10 levels, setting 15 stores 10.
                min = Mathf.Clamp(value, 1, maxLength);
            }
        }
    }

    public int Max
    {
        get { return max; }
        set
        {
            if (max != value)
            {
                max = Mathf.Clamp(value, 1, maxLength);
            }
        }
    }

    public int Length
    {
        // LayerNumbers minus the three fixed entries seeded by ClearLayersRandm, never below 0;
        // e.g. 8 gives 5, and setting Length 5 sets LayerNumbers 8.
        get { return Mathf.Max(0, LayerNumbers - 3); }
        set
        {
            LayerNumbers = value + 3;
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
                ClearLayersRandm();

                // After the three fixed 1s, value - 3 more 1s are inserted from index 1, so the
                // list ends with max(3, value) entries, e.g. 6 gives six 1s.
                for (int i = 1; i < value - 2; i++)
                {
                    layersRandom.Insert(i, 1);
                }
            }
        }
    }

    public bool ContainsIndex(int index)
    {
        // index is zero-based while min and max are one-based, e.g. Min 1, Max 10 contains indices
        // 0 to 9.
        if (min > index + 1)
        {
            return false;
        }
        else if (index + 1 > max)
        {
            return false;
        }

        return true;
    }

    public int GetRandomLayersNb(int layerIndex)
    {
        // layerIndex must be below the list length, max(3, LayerNumbers), or the List indexer
        // throws.
        return layersRandom[layerIndex];
    }

    public void UpdateMaxLength(int newLength)
    {
        maxLength = newLength;
        // Writes the fields directly, bypassing the setters' change check, and leaves layersRandom
        // untouched.
        min = Mathf.Clamp(min, 1, maxLength);
        max = Mathf.Clamp(max, 1, maxLength);
    }

    private void ClearLayersRandm()
    {
        // Seeds the three fixed entries named below; LayerNumbers inserts any further entries
        // after the first one.
        layersRandom.Clear();

        //start trigger
        layersRandom.Add(1);
        //string
        layersRandom.Add(1);
        //finishline and particules
        layersRandom.Add(1);
    }
}
