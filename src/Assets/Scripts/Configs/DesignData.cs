using UnityEngine;

/// <summary>
/// The game's design data: the settings ScriptableObjects the scene gives it, and the level files.
/// </summary>
public class DesignData : MonoBehaviour
{
    public static DesignData Instance
    {
        get;
        private set;
    }

    public GameSettings Settings;
    public GamePlayerSettings PlayerSettings;
    public EnvironmentSkinSettings EnvironmentSkinSettings;
    public CohortSettings CohortSettings;
    public ReferencesSettings ReferencesSettings;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public TextAsset GetLevel(string _name)
    {
        return Resources.Load<TextAsset>("Levels/" + _name);
    }
}
