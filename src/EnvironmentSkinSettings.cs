/*
 * Asset holding environment skins. GetSkin returns the first skin whose environmentName equals the
 * given name, or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;


public class EnvironmentSkinSettings : ScriptableObject
{
    public List<EnvironmentSkin> skins;

    public EnvironmentSkin GetSkin (string _name)
    {
        foreach(EnvironmentSkin skin in skins)
        {
            if (skin.environmentName == _name)
            {
                return skin;
            }
        }

        return null;
    }
}
