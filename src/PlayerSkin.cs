using UnityEngine;

/// <summary>
/// A skin of the player: its store entry and the arrows it shoots.
/// </summary>
[System.Serializable]
public class PlayerSkin
{
    public int id;
    public string storeId;
    public bool isPremium;
    public int price;
    public string CharacterName;
    public Sprite playerTexture;
    public GameObject normalArrow;
    public GameObject brokenArrow;
}
