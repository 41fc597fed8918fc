// The host's scene: creates the game's objects with the project's own classes and joins their references, as
// the Unity scene file would. The art is blank: the engine stand-in gives engine-typed fields placeholders, and
// what data can't hold (prefabs) is built here as blank objects carrying the components their users look up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExtendedPrimitives;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as a scene file would lay it out. Load resets the engine, then
/// creates the managers, pages and popups through Add, which records each component in created. It
/// next hands prefabs and UI to the Prefabs, SceneVariants, SceneUI and SceneProgress builders.
/// Only after that does Join fill each component's still-empty references to project component
/// types. SerializedFields decides which fields count as inspector fields, both here and for the
/// other builders. Engine.BeginScene and Engine.EndScene bracket the whole build.
/// </summary>
public static class Scene
{
    /// <summary>The platform SDK stand-in handed to GameManager.</summary>
    public static PlatformSDK Sdk { get; private set; }

    /// <summary>
    /// Every component made by Add since the last Load, in creation order. Join looks only here for
    /// a match, so a component made without Add is never one.
    /// </summary>
    private static readonly List<Component> created = new List<Component>();

    public static void Load(string _prefsFile)
    {
        Engine.Reset();
        Engine.PlayerPrefsFile = _prefsFile;
        // Clearing first keeps a second Load from joining references to the previous scene's
        // objects.
        created.Clear();
        Engine.BeginScene();

        DesignData _design = Add<DesignData>("DesignData");
        _design.Settings = Resources.Load<GameSettings>("GameSettings");
        _design.PlayerSettings = Resources.Load<GamePlayerSettings>("GamePlayerSettings");
        _design.EnvironmentSkinSettings = Resources.Load<EnvironmentSkinSettings>("EnvironmentSkinSettings");
        _design.CohortSettings = Resources.Load<CohortSettings>("CohortSettings");
        // This settings asset is created blank rather than loaded; Prefabs.Settings fills its
        // references later.
        _design.ReferencesSettings = ScriptableObject.CreateInstance<ReferencesSettings>();
        Add<ActionsController>("ActionsController");

        GameObject _camera = new GameObject("Main Camera");
        _camera.tag = "MainCamera";
        _camera.AddComponent<Camera>();

        GameManager _game = Add<GameManager>("GameManager");
        // The same PlatformSDK instance is both GameManager's projectSDK and the public Sdk.
        _game.projectSDK = Sdk = new PlatformSDK();
        Add<LevelController>("LevelController");
        Add<PlayerController>("PlayerController");
        Add<SkinManager>("SkinManager");
        Add<AchievementManager>("AchievementManager");
        ((List<AudioClip>)typeof(AudioManager).GetField("backgroundMusics", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(Add<AudioManager>("AudioManager"))).AddRange(new[] { new AudioClip { name = "Music0" }, new AudioClip { name = "Music1" } });
        Add<CrossPromotionManager>("CrossPromotionManager");
        Add<BallCoverController>("BallCoverController");
        EnvironmentManager _environment = Add<EnvironmentManager>("EnvironmentManager");
        _environment.mainCam = _camera.GetComponent<Camera>();
        new GameObject("Background").AddComponent<SpriteRenderer>().transform.SetParent(Add<MovingBg>("MovingBg", _environment.transform).transform);
        LevelLoader _loader = Add<LevelLoader>("LevelLoader");
        _loader.Layers.AddRange(Prefabs.Layers());
        // SceneVariants.Layers runs after the Prefabs layers are added, so it sees that list
        // already filled.
        SceneVariants.Layers(_loader);
        SceneTools.Add(_loader);

        UIManager _ui = Add<UIManager>("UI");
        // The array's order is menuPages' index order, which the code reads by casting MenuPages
        // values (InGamePage below). The null entry keeps the slot empty so the pages after it
        // stay at their indices.
        Type[] _pages = { typeof(MainPage), typeof(InGamePage), typeof(LevelSelectorPage), typeof(GamemodsPage),
            typeof(ModLevelSelectorPage), typeof(CharacterSelectPage), typeof(GameOverPage), typeof(WinPage),
            typeof(AboutUsPage), typeof(GiftPage), typeof(WinAPrizePage), typeof(CreditPage), typeof(CreditModePage),
            typeof(GameLostPage), null, typeof(WinEndlessPage) };
        foreach (Type _page in _pages)
            _ui.menuPages.Add(_page == null ? null : (AbstractMenuPage)Add(_page, _page.Name, _ui.transform, false));
        foreach (Type _popup in new[] { typeof(ReviewPopup), typeof(InformationPopup), typeof(ConfirmationPopup),
            typeof(UnlockLevelPopup), typeof(SettingsPopup), typeof(InvitePopup), typeof(NotificationPopup),
            typeof(BuyCharInfoPopup), typeof(NextStarPopup), typeof(UnlockBallPopup), typeof(FetchPopup),
            typeof(PrivacyPopup), typeof(PlayMainEndlessPopup), typeof(LoadingScreen) })
        {
            // a popup's Animation holds its open and close clips, as the prefab's does
            Animation _anim = (Animation)typeof(MenuPopup).GetField("anim", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Add(_popup, _popup.Name, _ui.transform, false));
            _anim.AddClip(new AnimationClip(), "OpenAnim");
            _anim.AddClip(new AnimationClip(), "CloseAnim");
        }
        Add<CameraFlash>("CameraFlash", _ui.transform);

        // These builders run before Join, so the references they set are already non-null and Join
        // leaves them. Anything they create through Add is still joined.
        Prefabs.Settings(_design);
        Prefabs.InGame((InGamePage)_ui.menuPages[(int)MenuPages.InGamePage]);
        SceneVariants.Build((InGamePage)_ui.menuPages[(int)MenuPages.InGamePage], _design);
        SceneUI.Build(_ui);
        SceneProgress.Load(_ui);
        // An index loop rather than foreach: Join's Add appends new children to created while it
        // runs, and those children are joined in turn.
        for (int _i = 0; _i < created.Count; _i++)
            Join(created[_i]);
        // Passing true includes texts on inactive pages and popups.
        foreach (Text _text in _ui.GetComponentsInChildren<Text>(true))
            _text.gameObject.AddComponent<Shadow>();

        Engine.EndScene();
    }

    public static T Add<T>(string _name, Transform _parent = null, bool _active = true) where T : Component
    {
        return (T)Add(typeof(T), _name, _parent, _active);
    }

    public static Component Add(Type _type, string _name, Transform _parent = null, bool _active = true)
    {
        GameObject _go = new GameObject(_name);
        if (_parent != null)
            _go.transform.SetParent(_parent, false);
        // The active state is set before the component is added, so a page or popup starts out
        // with its object inactive.
        _go.SetActive(_active);
        Component _component = _go.AddComponent(_type);
        created.Add(_component);
        return _component;
    }

    /// <summary>
    /// Joins a component's empty references to the project's objects, as the scene file does: to the one object
    /// of that type in the scene, else to a new child (a prefab when the field names one) carrying it.
    /// </summary>
    private static void Join(Component _component)
    {
        foreach (FieldInfo _field in SerializedFields(_component.GetType()))
        {
            Type _type = _field.FieldType;
            // Only empty fields of concrete component types from the game's assembly are joined;
            // engine types, abstract types and fields already set are left alone.
            if (_type.Assembly != typeof(GameManager).Assembly || !typeof(Component).IsAssignableFrom(_type)
                || _type.IsAbstract || _field.GetValue(_component) as UnityEngine.Object != null)
                continue;

            Component[] _existing = created.Where(_c => _type.IsInstanceOfType(_c) && _c != _component).ToArray();
            // Exactly one other match is used. Two or more leave the field empty. With no match, a
            // field of the component's own type also stays empty, so Join never makes endless
            // children. A field named like "arrowPrefab" gets a blank prefab, which is not
            // recorded in created.
            if (_existing.Length == 1)
                _field.SetValue(_component, _existing[0]);
            else if (_existing.Length > 0 || _type.IsInstanceOfType(_component))
                continue;
            else if (_field.Name.ToLowerInvariant().Contains("prefab"))
                _field.SetValue(_component, Prefabs.Make(_type, _field.Name));
            else
                _field.SetValue(_component, Add(_type, _field.Name, _component.transform));
        }
    }

    public static IEnumerable<FieldInfo> SerializedFields(Type _type)
    {
        // The walk runs from the concrete type up to its bases and stops before MonoBehaviour or
        // ScriptableObject. Because of DeclaredOnly, each field is yielded once, with the derived
        // type's fields first.
        for (; _type != null && _type != typeof(MonoBehaviour) && _type != typeof(ScriptableObject); _type = _type.BaseType)
        {
            foreach (FieldInfo _field in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // A field counts when it is public or [SerializeField], not readonly, and not
                // marked [HideInInspector] or [NonSerialized].
                if ((_field.IsPublic || _field.IsDefined(typeof(SerializeField))) && !_field.IsInitOnly
                    && !_field.IsDefined(typeof(HideInInspector)) && !_field.IsDefined(typeof(NonSerializedAttribute)))
                    yield return _field;
            }
        }
    }
}
