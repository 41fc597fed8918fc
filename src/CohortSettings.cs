/*
 * Holds cohort definitions and named groups of environments in an asset, and picks from them at
 * random or by name. GetRandomCohort returns a name that GetCohort can resolve back to its entry,
 * and GetRandomEnvironemnt draws an environment from the group whose ranomName matches.
 */
using System.Collections.Generic;
using UnityEngine;


public class CohortSettings : ScriptableObject
{

    public List<CohortBase> cohortList;

    [Space(20)]
    public List<RandomEnvironmentChunks> randomEnvironmentChunks;


    public string GetRandomCohort()
    {

        if (cohortList.Count <= 0)
        {
            Debug.LogError("[CohortSettings] There cohort list is empty");
            return null;
        }

        // Only entries with isAvailable set are candidates, so with three cohorts of which one is
        // available, that one is returned on every call.
        List<CohortBase> availableCohorts = new List<CohortBase>();

        foreach (CohortBase cohort in cohortList)
        {
            if (cohort.isAvailable)
            {
                availableCohorts.Add(cohort);
            }
        }

        if (availableCohorts.Count <= 0)
        {
            Debug.LogError("[CohortSettings] There is no cohort available");
            return null;
        }

        // Random.Range with int arguments excludes the upper bound, so the index stays within
        // 0..Count-1.
        return availableCohorts[UnityEngine.Random.Range(0, availableCohorts.Count)].cohortName;

    }



    public CohortBase GetCohort(string _cohortName)
    {
        foreach (CohortBase cohort in cohortList)
        {
            if (cohort.cohortName == _cohortName)
            {
                return cohort;
            }
        }
        Debug.LogError("[GameSettings] The cohort " + _cohortName +" doesn't exist!");
        return null;
    }

    public string GetRandomEnvironemnt(string _fromRandom)
    {
        foreach (RandomEnvironmentChunks chunk in randomEnvironmentChunks)
        {
            if (chunk.ranomName == _fromRandom)
            {
                return chunk.environments[UnityEngine.Random.Range(0, chunk.environments.Count)].environmentName;
            }
        }

        // An unmatched group name yields an empty string rather than null, unlike the cohort
        // methods.
        return string.Empty;
    }
}
[System.Serializable]
public class EnvironmentSkinChunk
{
    public string environmentName;
}
