/*
 * Serializable record for one promoted app, holding its server-side name, store links, image links
 * and per-platform display switches.
 */
using UnityEngine;

[System.Serializable]
public class CrossPromotionDesign
{
    
    public string serverName;

    public string crossName;

    public string iosLink;

    public string androidLink;

    public bool skillz;

    public string[] gifLink;

    public bool useAndroid = true;


    public bool useIos = true;


}
