/*
 * Serializable level description: a level name, environment and shape, a duration, an optional
 * index range, and scale, position, colour and rotation settings kept as strings, plus a
 * comma-separated list of finish layers that FinishLayers turns into ints. It can be built empty,
 * copied from another LevelStruct, or built from the endless fields, which is the path
 * EndlessLevelStruct.GetLevelStruct takes.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelStruct : PropertyAttribute
{
    public int index;
    public string level;
    public string environmentName;
    public bool useRange;
    public int minRange;
    public int maxRange;
    public float levelDuration;
    public string finishLayers;
    public string shapeName;
    public string scaleSetting;
    public string positionSetting;
    public string colorSetting;
    public string rotationSetting;
    public int innerCapIndex;
    public bool endlessLevel;

    /// <summary>
    /// Leaves every field at its default.
    /// </summary>
    public LevelStruct()
    {

    }
    /// <summary>
    /// Copies all fields one by one; strings are immutable, so the copy can be changed without
    /// touching the source.
    /// </summary>
    public LevelStruct(LevelStruct _level)
    {
        index = _level.index;
        level = _level.level;
        environmentName = _level.environmentName;
        useRange = _level.useRange;
        minRange = _level.minRange;
        maxRange = _level.maxRange;
        endlessLevel = _level.endlessLevel;
        levelDuration = _level.levelDuration;
        finishLayers = _level.finishLayers;
        shapeName = _level.shapeName;
        scaleSetting = _level.scaleSetting;
        positionSetting = _level.positionSetting;
        colorSetting = _level.colorSetting;
        rotationSetting = _level.rotationSetting;
        innerCapIndex = _level.innerCapIndex;
    }

	/// <summary>
	/// Sets every field except index and the range fields, which stay 0 or false.
	/// </summary>
	public LevelStruct(string _level, string _environmentName, bool _endlessLevel, float _levelDuration, string _finishLayers,
        string _shapeName, string _scaleSetting, string _positionSetting, string _colorSetting, string _rotationSetting, int _innerCapIndex)
    {
        this.level = _level;
        this.environmentName = _environmentName;
        this.endlessLevel = _endlessLevel;
        this.levelDuration = _levelDuration;
        this.finishLayers = _finishLayers;
        this.shapeName = _shapeName;
        this.scaleSetting = _scaleSetting;
        this.positionSetting = _positionSetting;
        this.colorSetting = _colorSetting;
        this.rotationSetting = _rotationSetting;
        this.innerCapIndex = _innerCapIndex;
    }

    /// <summary>
    /// Parsed again on each get, so each call returns a new list.
    /// </summary>
    public List<int> FinishLayers
    {
        get
        {
            return GetStrippedLevels(finishLayers);
        }
    }

    /// <summary>
    /// Same parsing as in EndlessLevelStruct: comma split with non-integer parts skipped, e.g.
    /// "3,,7" gives [3, 7].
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
