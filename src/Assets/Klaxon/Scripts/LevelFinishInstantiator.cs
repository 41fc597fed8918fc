/*
 * Spawns a randomly chosen finish prefab at this object's position under the given parent and
 * starts each Animation in it. A spawn happens only when a random value in [0, 1] is below
 * insideFinishLayerTubeChance; an empty prefab list spawns nothing.
 */
using UnityEngine;
using System;

public class LevelFinishInstantiator : MonoBehaviour
{
    public void InstantiateLevelFinishPrefab(Transform parentRef)
    {
        if (DesignData.Instance.ReferencesSettings.finishObjectPrefab.Count > 0)
        {
            float _randomChance = UnityEngine.Random.Range(0f, 1f);
            int _randomFinish = UnityEngine.Random.Range(0, DesignData.Instance.ReferencesSettings.finishObjectPrefab.Count);

            if (_randomChance < DesignData.Instance.Settings.insideFinishLayerTubeChance)
            {
                GameObject _finishObj = Instantiate(DesignData.Instance.ReferencesSettings.finishObjectPrefab[_randomFinish], 
                    transform.position, Quaternion.identity, parentRef);

                Animation[] _anims = _finishObj.GetComponentsInChildren<Animation>();
                for (int i = 0; i < _anims.Length; i++)
                {
                    _anims[i].Play();
                }
            }
        }
    }
}
