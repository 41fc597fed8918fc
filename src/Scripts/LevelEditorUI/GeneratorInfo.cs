/*
 * ScriptableObject asset holding every cohort's generator settings plus one RiskAndReward block;
 * cohorts are looked up by name, returning the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class GeneratorInfo : ScriptableObject
{
    [HideInInspector]
    public List<CohortGeneratorInfo> generatorInfo = new List<CohortGeneratorInfo>();
    [HideInInspector]
    public RiskAndReward rrInfo = new RiskAndReward();

    public CohortGeneratorInfo GetCohortByName(string cohortName)
    {
        foreach (CohortGeneratorInfo cohortInfo in generatorInfo)
        {
            if (cohortInfo.cohortName == cohortName)
            {
                return cohortInfo;
            }
        }

        return null;
    }
}
