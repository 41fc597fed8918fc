/*
 * Serializable description of an endless-mode level whose settings are mostly kept as strings, and
 * which converts itself into a LevelStruct flagged as endless.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EndlessLevelStruct : PropertyAttribute {
    public string level;
	public string environmentName;
    public float levelDuration;
    public string finishLayers;
    public string shapeName;
    public string scaleSetting;
    public string positionSetting;
    public string colorSetting;
    public string rotationSetting;
    public int innerCapIndex;

    /// <summary>
    /// Parsed again on each get, so callers receive a new list every time.
    /// </summary>
    public List<int> FinishLayers
    {
        get
        {
            return GetStrippedLevels(finishLayers);
        }
    }

    /// <summary>
    /// index, useRange, minRange and maxRange are not set here and keep LevelStruct's defaults.
    /// </summary>
    public LevelStruct GetLevelStruct()
    {
		return new LevelStruct(level, environmentName, true, levelDuration, finishLayers, shapeName, scaleSetting, positionSetting, colorSetting, rotationSetting, innerCapIndex);
    }

    /// <summary>
    /// Splits on commas and drops parts that are not integers, e.g. "1, 2,x,4" gives [1, 2, 4];
    /// Split needs a non-null string.
    /// </summary>
    private List<int> GetStrippedLevels(string _layers)
    {
        List<int> list = new List<int>();
        string[] split = _layers.Split(',');
        foreach (string part in split)
        {
            int layer = 0;
            if (int.TryParse(part, out layer))
            {
                list.Add(layer);
            }
        }
        return list;
    }
}
