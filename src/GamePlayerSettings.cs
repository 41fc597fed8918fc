/*
 * Asset holding player skins, mechanics, start position and silhouette colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePlayerSettings : ScriptableObject
{
    public List<PlayerSkin> playersSkins;
    public List<BasePlayer> playerMechanics;

    public Vector3 playerStartPosition;

    public Color silhouetteColor = Color.black;

    /// <summary>
    /// This renumbers each skin's id to its list index, so ids run 0..Count-1 in list order.
    /// </summary>
    public void RefreshIds()
    {
        if (playersSkins.Count > 0)
        {

            for (int i = 0; i < playersSkins.Count; i++)
            {
                playersSkins[i].id = i;
            }

        }
    }

}
