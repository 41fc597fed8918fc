// The scene's progress pages, as the scene file would hold them: the level selector's standard and extreme items
// (each unlocking the next), the mode card (its values from Resources/ModData), the mode level item and the store
// item prefabs. Blank art: the lock, unlock and done marks are labels, so `show` tells which is on; each skin's
// icon and arrow are named after the skin, and `show` says which skins the store lists and which the arrow wears.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneProgress
{
    public static void Load(UIManager _ui)
    {
        AbstractMenuPage _levels = _ui.menuPages[(int)MenuPages.LevelSelectorPage];
        Set(_levels, "levels", Chain<LevelSelectorStandard>(_levels, "Level", "L1", "L2", "L3", "L4"));
        Set(_levels, "extremeLevels", Chain<LevelSelectorExtreme>(_levels, "Extreme", "R1", "R2"));

        ModData _mode = Scene.Add<ModData>("Mode", _ui.menuPages[(int)MenuPages.GamemodsPage].transform);
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("ModData").text, _mode);
        Get<Text>(_mode, "uiLevelCurrent").transform.SetParent(Get<GameObject>(_mode, "unlockedContainer").transform, false);
        Get<Text>(_mode, "uiLevelMaxLocked").transform.SetParent(Get<GameObject>(_mode, "lockedContainer").transform, false);

        LevelSelectorMode _modeLevel = (LevelSelectorMode)Prefabs.Make(typeof(LevelSelectorMode), "ModeLevel");
        Item(_modeLevel);
        Get<Text>(_modeLevel, "uiLevel").transform.SetParent(Get<GameObject>(_modeLevel, "uiLockedGO").transform, false);
        Get<Text>(_modeLevel, "uiUnlockedLevel").transform.SetParent(Get<GameObject>(_modeLevel, "uiUnlockedGO").transform, false);
        Label(Get<GameObject>(_modeLevel, "uiDone"), "DONE");
        Set(_ui.menuPages[(int)MenuPages.ModLevelSelectorPage], "uiLevelPrefab", _modeLevel);

        StoreChar _char = (StoreChar)Prefabs.Make(typeof(StoreChar), "StoreChar");
        Label(Get<GameObject>(_char, "lockedContainer"), "LOCKED");
        Label(Get<GameObject>(_char, "unlockedContainer"), "UNLOCKED");
        Label(Get<GameObject>(_char, "activeContainer"), "SELECTED");
        Set(_ui.menuPages[(int)MenuPages.CharacterSelectPage], "storeCharPrefab", _char);
        foreach (PlayerSkin _skin in ((DesignData)Object.FindObjectOfType(typeof(DesignData))).PlayerSettings.playersSkins)
        {
            _skin.normalArrow.name = _skin.CharacterName + "Arrow";
            _skin.playerTexture.name = _skin.CharacterName;
        }
    }

    /// <summary>The skins the store lists and the one the arrow in play wears: their art is named after the skin.</summary>
    public static string Report()
    {
        Arrow _arrow = (Arrow)Object.FindObjectOfType(typeof(Arrow));
        StoreChar[] _chars = UIManager.Instance.GetComponentsInChildren<StoreChar>();
        return (_chars.Length == 0 ? "" : "\n  store: " + string.Join(", ", _chars.Select(_c => Get<Image>(_c, "charIcon").sprite.name)))
            + (_arrow == null ? "" : "\n  arrow: " + Get<GameObject>(_arrow, "normalArrow").name);
    }

    /// <summary>The page's items playing these level files, each item unlocking the next.</summary>
    private static List<T> Chain<T>(AbstractMenuPage _page, string _name, params string[] _files) where T : LevelSelectorBase
    {
        List<T> _items = new List<T>();
        for (int _i = 0; _i < _files.Length; _i++)
        {
            T _item = Scene.Add<T>(_name + (_i + 1), _page.transform);
            Item(_item);
            Label(Get<GameObject>(_item, "uiLevelDoneGO"), "DONE");
            Set(_item, "level", _files[_i]);
            Set(_item, "world", World.GoingDown);
            Set(_item, "lava", new LavaSettings(false));
            if (_i > 0)
                Set(_items[_i - 1], "unlockLevel", _item);
            _items.Add(_item);
        }
        return _items;
    }

    /// <summary>A level item: its unlock animation, and the lock marks (the video-unlock mark inside the locked one).</summary>
    private static void Item(LevelSelectorBase _item)
    {
        _item.gameObject.AddComponent<Animation>().AddClip(new AnimationClip(), "UnlockedLevelAnimation");
        GameObject _locked = Get<GameObject>(_item, "uiLockedGO");
        Label(_locked, "LOCKED");
        Label(Get<GameObject>(_item, "uiUnlockedGO"), "UNLOCKED");
        GameObject _unlockable = Get<GameObject>(_item, "uiUnlockableImage");
        _unlockable.transform.SetParent(_locked.transform, false);
        Label(_unlockable, "UNLOCK WITH VIDEO");
    }

    private static void Label(GameObject _go, string _text)
    {
        _go.AddComponent<Text>().text = _text;
    }

    private static T Get<T>(Component _owner, string _field)
    {
        return (T)Field(_owner, _field).GetValue(_owner);
    }

    private static void Set(Component _owner, string _field, object _value)
    {
        Field(_owner, _field).SetValue(_owner, _value);
    }

    private static FieldInfo Field(Component _owner, string _name)
    {
        return Scene.SerializedFields(_owner.GetType()).First(_f => _f.Name == _name);
    }
}
