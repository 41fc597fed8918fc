/*
 * Holds the player's global settings, counters, flags and timers and mirrors each into
 * PlayerPrefs: every public setter writes its own key at once, ints with SetInt, bools as
 * "True"/"False" strings, dates as the ToBinary number in string form. LoadData must run first; it
 * treats the TotalLogin key as the sign of an existing save and either reads every key into the
 * fields or writes a full default set through the setters. Per-mod progress comes from
 * GetOrCreateModInfo, which caches one ModInformation per mod name, and unlocked characters are
 * kept as a JSON array under the characters key.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class SavedData
{
    private int totalLogin;
    private int totalMultitask;
    private int totalGamesPlayed;
    private int softCurrency;
    private int gameModeTaps;
    private int lastTimeFreeGift;
    private int musicTrack;
    private int characterBatch;
    private int notificationPopupStatus;

    private int currentEndlessLevel;

    private int currentScore;

    /// <summary>
    /// If the canon tutorial was displayed
    /// </summary>
    private int canonTutorialDisplayed;

    private bool sawOnFireTut;
    /// <summary>
    /// Prefix for each mod's PlayerPrefs key; ModInformation uses it in both Save and Load.
    /// </summary>
    public static string MOD_PREFIX = "MOD-";
    private bool rated;
    private bool reviewed;
    private bool firstFreeStars;
    private bool removeAds;
    private bool unlockedAllLevels;
    private bool firstGiftOpened;
    private bool isVibrationOn;
    private bool hasUnplayedSkin;
    private bool hasPlayedModes;
    private bool hasPlayedEndless;
    private bool playedModesHintDisplayed;
    private bool playedEndlessHintDisplayed;

    private DateTime openGiftTimer;
    private DateTime easyPickupTimer;
    private DateTime dailyAchTimer;
    /// <summary>
    /// Both load paths overwrite these two.
    /// </summary>
    private int pointsMultiplier = 1;
    private int currentCharacter = -1;
    /// <summary>
    /// Stays empty unless a CohortId key exists; LoadDefaultData never sets it.
    /// </summary>
    private string cohortName = string.Empty;

    private bool soundOn = true;
    private bool musicOn = true;

    /// <summary>
    /// Cache of mod records keyed by mod name; each is loaded from PlayerPrefs once and then
    /// reused, and LoadDefaultData replaces it with an empty one.
    /// </summary>
    private Dictionary<string, ModInformation> ModsLevels = new Dictionary<string, ModInformation>();
    /// <summary>
    /// Ids of unlocked characters; UnlockCharacter keeps it free of duplicates, and SaveCharacters
    /// writes it under the characters key.
    /// </summary>
    public List<int> characters = new List<int>();

    /// <summary>
    /// Bool settings are written as "True"/"False" strings and read back with Boolean.Parse, so
    /// both sides must keep this form.
    /// </summary>
    public bool PlayedModesHintDisplayed
    {
        get
        {
            return playedModesHintDisplayed;
        }
        set
        {
            playedModesHintDisplayed = value;
            PlayerPrefs.SetString("PlayedModesHintDisplayed", playedModesHintDisplayed.ToString());
        }
    }

    public bool PlayedEndlessHintDisplayed
    {
        get
        {
            return playedEndlessHintDisplayed;
        }
        set
        {
            playedEndlessHintDisplayed = value;
            PlayerPrefs.SetString("PlayedEndlessHintDisplayed", playedEndlessHintDisplayed.ToString());
        }
    }

    public bool HasPlayedModes
    {
        get
        {
            return hasPlayedModes;
        }
        set
        {
            hasPlayedModes = value;
            PlayerPrefs.SetString("HasPlayedModes", hasPlayedModes.ToString());
        }
    }

    public bool HasPlayedEndless
    {
        get
        {
            return hasPlayedEndless;
        }
        set
        {
            hasPlayedEndless = value;
            PlayerPrefs.SetString("HasPlayedEndless", hasPlayedEndless.ToString());
        }
    }

    public int CanonTutorialDisplayed
    {
        get
        {
            return canonTutorialDisplayed;
        }
        set
        {
            canonTutorialDisplayed = value;
            PlayerPrefs.SetInt("CanonTutorialDisplayed", canonTutorialDisplayed);
        }
    }

    public int CurrentScore
    {
        get
        {
            return currentScore;
        }
        set
        {
            currentScore = value;
            PlayerPrefs.SetInt("CurrentScore", currentScore);
        }
    }

    public int NotificationPopupStatus
    {
        get { return notificationPopupStatus; }
        set
        {
            notificationPopupStatus = value;
            PlayerPrefs.SetInt("NotificationPopupStatus", value);
        }
    }

    public int PointsMultiplier
    {
        get { return pointsMultiplier; }
        set
        {
            pointsMultiplier = value;
            PlayerPrefs.SetInt("PointsMultiplier", pointsMultiplier);
        }
    }

    public int MusicTrack
    {
        get { return musicTrack; }
        set
        {
            musicTrack = value;
            PlayerPrefs.SetInt("MusicTrack", value);
        }
    }

    /// <summary>
    /// Unlike most setters here, writes only when the value changes.
    /// </summary>
    public int SoftCurrency
    {
        get { return softCurrency; }
        set {
            if (softCurrency != value)
            {
                softCurrency = value;
                PlayerPrefs.SetInt("SoftCurrency", value);
            }
        }
    }

    public int TotalGamesPlayed
    {
        get { return totalGamesPlayed; }
        set
        {
            totalGamesPlayed = value;
            PlayerPrefs.SetInt("TotalGamesPlayed", totalGamesPlayed);
        }
    }

    public int TotalLogin
    {
        get { return totalLogin; }
        set
        {
            totalLogin = value;
            PlayerPrefs.SetInt("TotalLogin", totalLogin);
        }
    }
    public int TotalMultitask
    {
        get { return totalMultitask; }
        set
        {
            totalMultitask = value;
            PlayerPrefs.SetInt("TotalMultitask", totalMultitask);
        }
    }

    public int GameModeTaps
    {
        get { return gameModeTaps; }
        set
        {
            gameModeTaps = value;
            PlayerPrefs.SetInt("GameModeTaps", value);
        }
    }

    /// <summary>
    /// Stored under the LastTimeGift key, not the property name.
    /// </summary>
    public int LastTimeFreeGift
    {
        get { return lastTimeFreeGift; }
        set
        {
            lastTimeFreeGift = value;
            PlayerPrefs.SetInt("LastTimeGift", value);
        }
    }
    public int CurrentCharacter
    {
        get { return currentCharacter; }
        set
        {
            currentCharacter = value;
            PlayerPrefs.SetInt("CurrentCharacter", currentCharacter);
        }
    }

    public int CharacterBatch
    {
        get { return characterBatch; }
        set
        {
            characterBatch = value;
            PlayerPrefs.SetInt("CharacterBatch", characterBatch);
        }
    }

    /// <summary>
    /// This key starts lowercase, as does the rated key below; LoadUserData reads the same
    /// spelling.
    /// </summary>
    public bool IsVibrationOn
    {
        get { return isVibrationOn; }
        set
        {
            isVibrationOn = value;
            PlayerPrefs.SetString("isVibrationOn", value.ToString());
        }
    }

    /// <summary>
    /// Stored under CurrentEndlessLevel, which LoadUserData reads back into the same field.
    /// </summary>
    public int CurrentEndlessLevelIndex
    {
        get { return currentEndlessLevel; }
        set
        {
            currentEndlessLevel = value;
            PlayerPrefs.SetInt("CurrentEndlessLevel", value);
        }
    }

    public bool SawOnFireTut
    {
        get { return sawOnFireTut; }
        set
        {
            sawOnFireTut = value;
            PlayerPrefs.SetString("SawOnFireTut", value.ToString());
        }
    }

    public bool SoundOn
    {
        get { return soundOn; }
        set
        {
            soundOn = value;
            PlayerPrefs.SetString("SoundOn", value.ToString());
        }
    }

    public bool FirstGiftOpened
    {
        get { return firstGiftOpened; }
        set
        {
            firstGiftOpened = value;
            PlayerPrefs.SetString("FirstGiftOpened", value.ToString());
        }
    }


    public bool MusicOn
    {
        get { return musicOn; }
        set
        {
            musicOn = value;
            PlayerPrefs.SetString("MusicOn", value.ToString());
        }
    }

    public bool RemoveAds
    {
        get { return removeAds; }
        set
        {
            removeAds = value;
            PlayerPrefs.SetString("RemoveAds", value.ToString());
        }
    }

    public bool UnlockedAllLevels
    {
        get { return unlockedAllLevels; }
        set
        {
            unlockedAllLevels = value;
            PlayerPrefs.SetString("UnlockedAllLevels", value.ToString());
        }
    }

    public bool Rated
    {
        get { return rated; }
        set
        {
            rated = value;
            PlayerPrefs.SetString("rated", value.ToString());
        }
    }
    public bool Reviewed
    {
        get { return reviewed; }
        set
        {
            reviewed = value;
            PlayerPrefs.SetString("Reviewed", value.ToString());
        }
    }
    public bool FirstFreeStars
    {
        get { return firstFreeStars; }
        set
        {
            firstFreeStars = value;
            PlayerPrefs.SetString("FirstFreeStars", value.ToString());
        }
    }

    /// <summary>
    /// Stored under FreeGiftTime as the DateTime.ToBinary value in string form, which LoadUserData
    /// turns back with Convert.ToInt64 and DateTime.FromBinary.
    /// </summary>
    public DateTime OpenGiftTimer
    {
        get { return openGiftTimer; }
        set
        {
            openGiftTimer = value;
            PlayerPrefs.SetString("FreeGiftTime", value.ToBinary().ToString());
        }
    }

    public DateTime EasyPickupTimer
    {
        get { return easyPickupTimer; }
        set
        {
            easyPickupTimer = value;
            PlayerPrefs.SetString("EasyPickupTimer", value.ToBinary().ToString());
        }
    }

    public DateTime DailyAchTimer
    {
        get { return dailyAchTimer; }
        set
        {
            dailyAchTimer = value;
            PlayerPrefs.SetString("DailyAchTimer", value.ToBinary().ToString());
        }
    }

    public string CohortName
    {
        get { return cohortName; }
        set
        {
            cohortName = value;
            PlayerPrefs.SetString("CohortId", cohortName);
        }
    }
    public bool HasUnplayedSkin
    {
        get { return hasUnplayedSkin; }
        set
        {
            hasUnplayedSkin = value;
            PlayerPrefs.SetString("HasUnplayedSkin", value.ToString());
        }
    }

    /// <summary>
    /// Writes only the character list; every other value was already written by its own setter.
    /// </summary>
    public void SaveData()
    {
        SaveCharacters();
    }

    /// <summary>
    /// Returns true for a returning player, whose data is read, and false on first run, after
    /// defaults are written; the TotalLogin key decides which, since LoadDefaultData always writes
    /// it.
    /// </summary>
    public bool LoadData()
    {
        if (PlayerPrefs.HasKey("TotalLogin"))
        {
            LoadUserData();
            return true;
        }
        LoadDefaultData();
        return false;
    }

    /// <summary>
    /// Goes through the same cache, keyed by the name GetModName builds.
    /// </summary>
    public ModInformation GetOrCreateModInfo(PlayerType _type, World _world)
    {
        return GetOrCreateModInfo(GetModName(_type, _world), _world);
    }

    /// <summary>
    /// The world only matters for a mod with no stored record; otherwise Load replaces it with the
    /// saved one. Repeated calls return the cached instance.
    /// </summary>
    public ModInformation GetOrCreateModInfo(string _modName, World _world = World.None)
    {
        if (!ModsLevels.ContainsKey(_modName))
        {
            ModsLevels.Add(_modName, new ModInformation(_modName, _world).Load());
        }
        return ModsLevels[_modName];
    }

    /// <summary>
    /// The main mode uses a fixed save name from GameSettings and the world set in DesignData.
    /// </summary>
    public ModInformation GetMainModeInfo()
    {
        return GetOrCreateModInfo(GameSettings.MAIN_MODLEVEL_SAVE_NAME, DesignData.Instance.Settings.mainEndlessWorld);
    }

    public int GetModUnlockedLevel(PlayerType _type, World _world)
    {
        return GetOrCreateModInfo(_type,_world).CurrentUnlockedLevel;
    }

    /// <summary>
    /// Ignores ids already present, so a repeat unlock writes nothing.
    /// </summary>
    public void UnlockCharacter(int _skinId)
    {
        if (! characters.Contains(_skinId))
        {
            characters.Add(_skinId);
            SaveCharacters();
        }
    }

    /// <summary>
    /// The two enum names joined by an underscore, e.g. type A and world B give A_B, stored under
    /// MOD-A_B.
    /// </summary>
    private string GetModName(PlayerType _type, World _world)
    {
        return _type.ToString() + "_" + _world.ToString();
    }

    /// <summary>
    /// Raises only mods already in the cache, and each changed setter saves its mod, so a cached
    /// record may be rewritten twice; mods loaded later keep their stored unlocked levels.
    /// </summary>
    public void UnlockAllLevels()
    {
        UnlockedAllLevels = true;
        foreach (var modInfo in ModsLevels.Values)
        {
            modInfo.CurrentUnlockedLevel = int.MaxValue;
            modInfo.CurrentExtremeUnlockedLevel = int.MaxValue;
        }
    }
    /// <summary>
    /// Fields are assigned directly, so loading writes nothing back, except TotalLogin and
    /// TotalMultitask, which go through their setters after being incremented, e.g. a stored 4
    /// becomes 5 and is written at once.
    /// </summary>
    private void LoadUserData()
    {
        TotalLogin = PlayerPrefs.GetInt("TotalLogin");
        TotalLogin++;
        TotalMultitask = PlayerPrefs.GetInt("TotalMultitask");
        TotalMultitask++;
        totalGamesPlayed = PlayerPrefs.GetInt("TotalGamesPlayed");
        musicTrack = PlayerPrefs.GetInt("MusicTrack");
        softCurrency = PlayerPrefs.GetInt("SoftCurrency");
        gameModeTaps = PlayerPrefs.GetInt("GameModeTaps");
        lastTimeFreeGift = PlayerPrefs.GetInt("LastTimeGift");
        currentCharacter = PlayerPrefs.GetInt("CurrentCharacter");
		characterBatch = PlayerPrefs.GetInt("CharacterBatch");
        pointsMultiplier = PlayerPrefs.GetInt("PointsMultiplier");
        notificationPopupStatus = PlayerPrefs.GetInt("NotificationPopupStatus");

        // GetSafe writes 0 for these keys when a save lacks them, then reads them.
        currentScore = GetSafe("CurrentScore", 0);
        canonTutorialDisplayed = GetSafe("CanonTutorialDisplayed",0);
        currentEndlessLevel = PlayerPrefs.GetInt("CurrentEndlessLevel");

        // These Boolean.Parse calls expect the keys LoadDefaultData writes; a missing key reads as
        // an empty string, which Boolean.Parse rejects.
        isVibrationOn = Boolean.Parse(PlayerPrefs.GetString("isVibrationOn"));
        musicOn = Boolean.Parse(PlayerPrefs.GetString("MusicOn"));
        soundOn = Boolean.Parse(PlayerPrefs.GetString("SoundOn"));
        rated = Boolean.Parse(PlayerPrefs.GetString("rated"));
        reviewed = Boolean.Parse(PlayerPrefs.GetString("Reviewed"));
        firstFreeStars = Boolean.Parse(PlayerPrefs.GetString("FirstFreeStars"));
        removeAds = Boolean.Parse(PlayerPrefs.GetString("RemoveAds"));
        unlockedAllLevels = Boolean.Parse(PlayerPrefs.GetString("UnlockedAllLevels"));
        firstGiftOpened = Boolean.Parse(PlayerPrefs.GetString("FirstGiftOpened"));
        hasUnplayedSkin = Boolean.Parse(PlayerPrefs.GetString("HasUnplayedSkin"));

        // A stored -1 becomes character 0 in the field only; the stored key keeps its value.
        if (currentCharacter == -1)
        {
            currentCharacter = 0;
        }
        // A missing key means the tutorial was not seen; nothing is written back here, unlike
        // GetSafeBool.
        if (PlayerPrefs.HasKey("SawOnFireTut"))
        {
            sawOnFireTut = Boolean.Parse(PlayerPrefs.GetString("SawOnFireTut"));
        }
        else
        {
            sawOnFireTut = false;
        }

        hasPlayedEndless = GetSafeBool("HasPlayedEndless", false);
        hasPlayedModes = GetSafeBool("HasPlayedModes", false);
        playedEndlessHintDisplayed = GetSafeBool("PlayedEndlessHintDisplayed", false);
        playedModesHintDisplayed = GetSafeBool("PlayedModesHintDisplayed", false);

        if (PlayerPrefs.HasKey("CohortId"))
        {
            cohortName = PlayerPrefs.GetString("CohortId");
        }

        // FreeGiftTime is read without a key check, unlike the two timers below, which fall back
        // to defaults when their keys are absent.
        openGiftTimer = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("FreeGiftTime")));
        if (PlayerPrefs.HasKey("EasyPickupTimer"))
        {
            easyPickupTimer = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("EasyPickupTimer")));
        }
        else
        {
            // Same fallback as LoadDefaultData, 100 days after UnbiasedTime's current time, but
            // this value is not written back.
            easyPickupTimer = UnbiasedTime.Instance.Now().AddDays(100);          
        }

        if(PlayerPrefs.HasKey("DailyAchTimer"))
        {
            dailyAchTimer = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("DailyAchTimer")));
        }
        else
        {
            // Falls back to the local DateTime.Now rather than UnbiasedTime, as LoadDefaultData
            // does.
            dailyAchTimer = DateTime.Now;         
        }
      
        // Appends to the characters list, which is empty on a new instance.
        LoadCharacters();
        
    }

    /// <summary>
    /// Bool counterpart of GetSafe: writes the default as a string if the key is missing, then
    /// parses the stored value.
    /// </summary>
    private bool GetSafeBool(string _key, bool _defaultValue)
    {
        if (!PlayerPrefs.HasKey(_key))
        {
            PlayerPrefs.SetString(_key, _defaultValue.ToString());
        }
        return Boolean.Parse(PlayerPrefs.GetString(_key));
    }

    /// <summary>
    /// Every value goes through its setter, so each key, TotalLogin included, is written;
    /// TotalLogin and TotalMultitask start at 1 for this first session.
    /// </summary>
    private void LoadDefaultData()
    {
        SoftCurrency = 0;
        GameModeTaps = 0;
        LastTimeFreeGift = 0;
        MusicTrack = 0;
        TotalGamesPlayed = 0;
        CharacterBatch = 0;
        NotificationPopupStatus = 0;

        CurrentScore = 0;
        CanonTutorialDisplayed = 0;
        CurrentEndlessLevelIndex = 1;
        TotalLogin = 1;
        TotalMultitask = 1;
        PointsMultiplier = 1;
        CurrentCharacter = 0;

        // Character 0 is both selected and unlocked, so the characters list starts as [0].
        UnlockCharacter(CurrentCharacter);
        MusicOn = true;
        SoundOn = true;
        // Default vibration comes from DesignData settings instead of a fixed value.
        IsVibrationOn = DesignData.Instance.Settings.vibrationGame;
        Rated = false;
        FirstFreeStars = false;
        Reviewed = false;
        RemoveAds = false;
        UnlockedAllLevels = false;
        FirstGiftOpened = false;
        HasUnplayedSkin = false;
        SawOnFireTut = false;
        PlayedModesHintDisplayed = false;
        PlayedEndlessHintDisplayed = false;
        HasPlayedModes = false;
        HasPlayedEndless = false;
        // The gift and pickup timers use UnbiasedTime while the daily timer below uses
        // DateTime.Now.
        OpenGiftTimer = UnbiasedTime.Instance.Now();
        EasyPickupTimer = UnbiasedTime.Instance.Now().AddDays(100);
        DailyAchTimer = System.DateTime.Now;

        // Drops any cached mod records, so the next GetOrCreateModInfo loads or creates them anew.
        ModsLevels = new Dictionary<string, ModInformation>();
        // Writes the characters array again, after UnlockCharacter already did.
        SaveData();
    }

    /// <summary>
    /// Serialises the list in order, e.g. [0,3,5], replacing the previous stored value.
    /// </summary>
    private void SaveCharacters()
    {
        JSONArray jarray = new JSONArray();
        foreach (var charId in characters)
        {
            jarray.Add(charId);
        }
        PlayerPrefs.SetString("characters", jarray.ToString());
    }

    /// <summary>
    /// Expects the characters key to hold a JSON array; each node converts to int through
    /// SimpleJSON.
    /// </summary>
    private void LoadCharacters()
    {
        var arrayNode = JSON.Parse(PlayerPrefs.GetString("characters")) as JSONArray;

        for (int i = 0; i < arrayNode.Count; i++)
        {
            characters.Add(arrayNode[i]);
        }

    }

    /// <summary>
    /// Reads an int key, first writing the default if the key does not exist, so later loads find
    /// it.
    /// </summary>
    private int GetSafe(string _key, int _defaultValue)
    {
        if (!PlayerPrefs.HasKey(_key))
        {
            PlayerPrefs.SetInt(_key, _defaultValue);
        }
        return PlayerPrefs.GetInt(_key);
    }

}
