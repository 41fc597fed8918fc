/*
 * Serializable pairing of a level name with its list of LevelStruct stages.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StageLevelStruct
{
    public string levelName;

    public List<LevelStruct> stages;
}
