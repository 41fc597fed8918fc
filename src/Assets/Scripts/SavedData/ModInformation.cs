/*
 * Keeps one mod's progress (unlocked levels, stars, scores and per-level records for normal and
 * extreme levels) and persists it as one JSON string in PlayerPrefs under SavedData.MOD_PREFIX
 * plus the mod name. Load must run after construction, since it creates both level dictionaries,
 * either from the stored JSON or with defaults. A setter that changes a value, a newly created
 * level record, and a change reported by a LevelInformation callback each call Save, which
 * rewrites the whole record.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModInformation
{
    public string modName { get; private set; }

    /// <summary>
    /// Both stay null until Load runs; keyed by level id, and each value's callback is this
    /// instance's Save.
    /// </summary>
    public Dictionary<int, LevelInformation> normalLevels;
    public Dictionary<int, LevelInformation> extremeLevels;
    private int endlessCurrentLEvel;
    private int currentUnlockedLevel;
    private int currentExtremeUnlockedLevel;
    private int currentStars;
    private int currentBestScore;
    private int currentEndlessScore;

    /// <summary>
    /// Sets only the name and world; the level dictionaries and counters are filled by Load, which
    /// SavedData chains straight after.
    /// </summary>
    public ModInformation(string _modName, World _world)
    {
        modName = _modName;
        worldType = _world;
    }

    public int CurrentEndlessLevel
    {
        get { return endlessCurrentLEvel; }
        // Saves only when the value actually changes, so assigning the current level again writes
        // nothing; the other counters below follow the same rule.
        set
        {
            if (endlessCurrentLEvel != value)
            {
                endlessCurrentLEvel = value;
                Save();
            }
        }
    }

    public int CurrentUnlockedLevel
    {
        get { return currentUnlockedLevel; }
        set
        {
            if (currentUnlockedLevel != value)
            {
                currentUnlockedLevel = value;
                Save();
            }

        }
    }

    public int CurrentExtremeUnlockedLevel
    {
        get { return currentExtremeUnlockedLevel; }
        set
        {
            if (currentExtremeUnlockedLevel != value)
            {
                currentExtremeUnlockedLevel = value;
                Save();
            }
        }
    }

    public int CurrentStars
    {
        get { return currentStars; }
        set
        {
            if (currentStars != value)
            {
                currentStars = value;
                Save();
            }
        }
    }

    public int CurrentBestScore
    {
        get { return currentBestScore; }
        set
        {
            if (currentBestScore != value)
            {
                currentBestScore = value;
                Save();
            }
        }
    }

    public int CurrentEndlessScore
    {
        get
        {
            return currentEndlessScore;
        }
        set {
            if (currentEndlessScore != value)
            {
                currentEndlessScore = value;
                Save();
            }
        }
    }

    /// <summary>
    /// Set by the constructor, then replaced by Load from the stored record when one exists.
    /// </summary>
    public World worldType { get; private set; }

    /// <summary>
    /// Creates the record on first request, e.g. id 7 gets finished false and 0 losses, and saves
    /// at once; later calls return that same object, so changes made on it reach Save through its
    /// callback.
    /// </summary>
    public LevelInformation GetNormalLevelInformation(int _id)
    {
        if (!normalLevels.ContainsKey(_id))
        {
            normalLevels.Add(_id, new LevelInformation(_id, Save));
            Save();
        }
        return normalLevels[_id];
    }
    public LevelInformation GetExtremeLevelInformation(int _id)
    {
        if (!extremeLevels.ContainsKey(_id))
        {
            extremeLevels.Add(_id, new LevelInformation(_id, Save));
            Save();
        }
        return extremeLevels[_id];
    }
    /// <summary>
    /// Counts only records already in the dictionary; a level never requested through the getters
    /// counts as unfinished.
    /// </summary>
    public int GetFinishedLevels(bool _isExtreme)
    {
        int total = 0;
        if (_isExtreme)
        {
            foreach (var level in extremeLevels)
            {
                if (level.Value.Finished)
                {
                    total++;
                }
            }
        }
        else
        {
            foreach (var level in normalLevels)
            {
                if (level.Value.Finished)
                {
                    total++;
                }
            }
        }
        return total;
    }

    public int GetAllFinishedLevels()
    {
        int total = 0;
        foreach (var level in extremeLevels)
        {
            if (level.Value.Finished)
            {
                total++;
            }
        }

        foreach (var level in normalLevels)
        {
            if (level.Value.Finished)
            {
                total++;
            }
        }

        return total;
    }
    /// <summary>
    /// Like its two callees, creates and saves a missing record.
    /// </summary>
    public LevelInformation GetLevel(int _id, bool _isExtreme)
    {
        return _isExtreme ? GetExtremeLevelInformation(_id) : GetNormalLevelInformation(_id);
    }

    /// <summary>
    /// Builds the full record from scratch on each call; the key names here must match the ones
    /// Load reads.
    /// </summary>
    public void Save()
    {
        JSONObject jobject = new JSONObject();
        jobject.Add("modName", modName);
        jobject.Add("unlockedLevel", CurrentUnlockedLevel);
        jobject.Add("extremeUnlockedLevel", CurrentExtremeUnlockedLevel);
        jobject.Add("endlessCurrentLevel", CurrentEndlessLevel);
        jobject.Add("worldType", worldType.ToString());
        // Stars and scores are written as strings while unlocked levels are written as numbers;
        // Load reads all of them back with AsInt.
        jobject.Add("currentStars", CurrentStars.ToString());
        jobject.Add("currentBestScore", CurrentBestScore.ToString());
        jobject.Add("currentEndlessScore", CurrentEndlessScore.ToString());

        JSONArray allNormalLevels = new JSONArray();
        foreach (var level in normalLevels)
        {
            JSONObject levelObject = new JSONObject();
            levelObject.Add("levelId", level.Value.LevelId.ToString());
            // bool.ToString gives "True" or "False", which the bool.Parse calls in Load accept.
            levelObject.Add("finished", level.Value.Finished.ToString());
            levelObject.Add("lostTimes", level.Value.LostTimes.ToString());
            allNormalLevels.Add(levelObject);
        }
        jobject.Add("normalLevels", allNormalLevels);

        JSONArray allExtremelevels = new JSONArray();
        foreach (var level in extremeLevels)
        {
            JSONObject levelObject = new JSONObject();
            levelObject.Add("levelId", level.Value.LevelId.ToString());
            levelObject.Add("finished", level.Value.Finished.ToString());
            levelObject.Add("lostTimes", level.Value.LostTimes.ToString());
            allExtremelevels.Add(levelObject);
        }
        jobject.Add("extremeLevels", allExtremelevels);

        // One PlayerPrefs key per mod, e.g. a mod named X is stored under MOD-X.
        PlayerPrefs.SetString(SavedData.MOD_PREFIX + modName, jobject.ToString());
    }

    /// <summary>
    /// Returns this so it can be chained after the constructor; reads the stored record if the key
    /// exists, otherwise starts from defaults and writes them.
    /// </summary>
    public ModInformation Load()
    {
        if (!PlayerPrefs.HasKey(SavedData.MOD_PREFIX + modName))
        {
            // First-run defaults: level 1 is unlocked in both modes, and the endless level and
            // stars start at 0.
            endlessCurrentLEvel = 0;
            currentUnlockedLevel = 1;
            currentExtremeUnlockedLevel = 1;
            currentStars = 0;
            // Goes through the setter, but the field is already 0 on a new instance, so nothing is
            // saved until the explicit Save below.
            CurrentBestScore = 0;
            normalLevels = new Dictionary<int, LevelInformation>();
            extremeLevels = new Dictionary<int, LevelInformation>();
            Save();
            return this;
        }

        string jsonContainer = PlayerPrefs.GetString(SavedData.MOD_PREFIX + modName);
        // Expects the stored string to be a JSON object holding both level arrays; the as-casts
        // give null for anything else.
        JSONObject jsonObject = JSON.Parse(jsonContainer) as JSONObject;
        normalLevels = new Dictionary<int, LevelInformation>();
        JSONArray jlevels = jsonObject["normalLevels"] as JSONArray;
        if (jlevels.Count > 0)
        {
            for (int i = 0; i < jlevels.Count; i++)
            {
                // Each record gets Save as its callback, so later changes to it rewrite this mod's
                // key.
                LevelInformation linfo = new LevelInformation(jlevels[i]["levelId"].AsInt, bool.Parse(jlevels[i]["finished"]), jlevels[i]["lostTimes"].AsInt, Save);
                // Dictionary.Add throws if two stored records share a levelId.
                normalLevels.Add(linfo.LevelId, linfo);
            }
        }

        JSONArray jExtremelevels = jsonObject["extremeLevels"] as JSONArray;
        extremeLevels = new Dictionary<int, LevelInformation>();
        if (jExtremelevels.Count > 0)
        {
            for (int i = 0; i < jExtremelevels.Count; i++)
            {
                LevelInformation linfo = new LevelInformation(jExtremelevels[i]["levelId"].AsInt, bool.Parse(jExtremelevels[i]["finished"]), jExtremelevels[i]["lostTimes"].AsInt, Save);
                extremeLevels.Add(linfo.LevelId, linfo);
            }
        }
        endlessCurrentLEvel = jsonObject["endlessCurrentLevel"].AsInt;
        currentUnlockedLevel = jsonObject["unlockedLevel"].AsInt;
        currentExtremeUnlockedLevel = jsonObject["extremeUnlockedLevel"].AsInt;
        currentStars = jsonObject["currentStars"].AsInt;
        // These two use the setters, so a value other than 0 calls Save, which at this point runs
        // with both dictionaries already filled.
        CurrentBestScore = jsonObject["currentBestScore"].AsInt;
        CurrentEndlessScore = jsonObject["currentEndlessScore"].AsInt;
        // Parses the enum name written by Save; this replaces the world passed to the constructor.
        worldType = (World)Enum.Parse(typeof(World), jsonObject["worldType"]);
        return this;
    }
}
