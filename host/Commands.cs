// The host's commands: what a player's taps and the scene's buttons do, and what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public static string Run(string _line)
    {
        string[] _parts = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (_parts[0])
        {
            case "tap":
                Tap();
                break;
            case "click":
                Click(_parts[1], _parts.Skip(2).ToArray());
                break;
            case "wait":
                Engine.Run(float.Parse(_parts[1], CultureInfo.InvariantCulture));
                break;
            case "set":
                Press(() => Set(_parts[1], _parts[2]));
                break;
            case "show":
                return Report() + SceneTools.Report() + SceneProgress.Report() + SceneVariants.Report();
            default:
                Debug.LogError("[Host] Unknown command: " + _line);
                break;
        }
        return Report();
    }

    /// <summary>A tap on the screen: on the main page it lands on the page's full-screen play button.</summary>
    public static void Tap()
    {
        MainPage _main = UIManager.Instance.currentPage as MainPage;
        if (_main != null && _main.gameObject.activeInHierarchy)
        {
            Press(_main.OnStartGame);
            return;
        }
        Engine.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
        Engine.Frame();
    }

    /// <summary>The buttons the host's scene has none of: the debug unlocks of what the store sells.</summary>
    private static readonly string[] noButton = { "MainPage.OnDebugAllLevels", "CharacterSelectPage.UnlockAllChars" };

    /// <summary>The buttons that sit inside a part of their item (a level item's), by the part's field.</summary>
    private static readonly Dictionary<string, string> parts = new Dictionary<string, string>
    {
        { "OnPlay", "uiUnlockedGO" }, { "OnLockButton", "uiLockedGO" },
    };

    /// <summary>
    /// What the scene's button calls on the active object carrying that component: a public method of a developer tool,
    /// or one with at most one argument on the UI; on a level item only its two buttons, each only while its part shows.
    /// </summary>
    public static void Click(string _target, params string[] _args)
    {
        int _dot = _target.LastIndexOf('.');
        string _typeName = _target.Substring(0, _dot), _methodName = _target.Substring(_dot + 1);
        string[] _nth = _typeName.Split('#');   // Type#n: the n-th active one (from 0), e.g. one item of a list
        Type _type = TypeOf(_nth[0]);
        Component _component = Find(_type, _nth.Length > 1 ? int.Parse(_nth[1]) : 0);
        MethodInfo _method = _type?.GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(_m => _m.Name == _methodName && _m.GetParameters().Length == _args.Length);
        FieldInfo _part = _component != null && parts.ContainsKey(_methodName)
            ? Scene.SerializedFields(_type).FirstOrDefault(_f => _f.Name == parts[_methodName]) : null;
        bool _tool = _component != null && SceneTools.Roots.Contains(_component.transform.root);
        if (_component == null || _method == null || noButton.Contains(_type.Name + "." + _methodName)
            || !_tool && (_component.transform.root != UIManager.Instance.transform || _args.Length > 1)
            || _component is LevelSelectorBase && _part == null
            || _part != null && !((GameObject)_part.GetValue(_component)).activeInHierarchy)
        {
            Debug.LogError("[Host] No button shows for " + _target);
            return;
        }
        object[] _values;
        try
        {
            _values = _method.GetParameters().Select((_p, _i) => Convert(_args[_i], _p.ParameterType)).ToArray();
        }
        catch (Exception)
        {
            Debug.LogError("[Host] Wrong argument for " + _target + ": " + string.Join(" ", _args));
            return;
        }
        Press(() => _method.Invoke(_component, _values));
    }

    /// <summary>A project type by its name, also inside a namespace (the ExtendedPrimitives meshes).</summary>
    private static Type TypeOf(string _name)
    {
        Assembly _game = typeof(GameManager).Assembly;
        return _game.GetType(_name) ?? _game.GetTypes().FirstOrDefault(_t => _t.Name == _name);
    }

    private static Component Find(Type _type, int _index = 0)
    {
        return _type == null ? null : Engine.SceneObjects
            .Where(_go => _go.activeInHierarchy).Select(_go => _go.GetComponent(_type)).Where(_c => _c != null).ElementAtOrDefault(_index);
    }

    /// <summary>What an inspector shows or a player types into an input field: a path from the (n-th) active component.</summary>
    public static void Set(string _path, string _value)
    {
        string[] _names = _path.Split('.');
        string[] _nth = _names[0].Split('#');
        try
        {
            if (!Set(Find(TypeOf(_nth[0]), _nth.Length > 1 ? int.Parse(_nth[1]) : 0), _names, 1, _value))
                Debug.LogError("[Host] No inspector field nor input field: " + _path);
        }
        catch (Exception)
        {
            Debug.LogError("[Host] Can't set " + _path + " to " + _value);
        }
    }

    /// <summary>
    /// Sets the path from _names[_i] on: a public or [SerializeField] field of the component, then through [Serializable]
    /// values, lists and ScriptableObjects; the text of an input field; whether the platform has a video to show. A
    /// struct on the path is a copy: it is written back into its owner.
    /// </summary>
    private static bool Set(object _owner, string[] _names, int _i, string _value)
    {
        bool _last = _i == _names.Length - 1;
        if (_owner is InputField _input && _names[_i] == "text" && _last)
            _input.text = _value;
        else if (_owner is PlatformSDK _sdk && _names[_i] == "rewardedAvailable" && _last)
            _sdk.rewardedAvailable = bool.Parse(_value);
        else if (_owner is System.Collections.IList _items && int.TryParse(_names[_i], out int _index) && !_last)
        {
            object _item = _items[_index];
            if (!Set(_item, _names, _i + 1, _value))
                return false;
            _items[_index] = _item;
        }
        else
        {
            FieldInfo _field = _owner != null && (_i == 1 || _owner is ScriptableObject || _owner.GetType().IsDefined(typeof(SerializableAttribute)))
                ? Scene.SerializedFields(_owner.GetType()).FirstOrDefault(_f => _f.Name == _names[_i]) : null;
            if (_field == null)
                return false;
            object _next = _last ? Convert(_value, _field.FieldType) : _field.GetValue(_owner);
            if (!_last && !Set(_next, _names, _i + 1, _value))
                return false;
            _field.SetValue(_owner, _next);
        }
        return true;
    }

    private static object Convert(string _arg, Type _type)
    {
        if (_type.IsEnum)
            return Enum.Parse(_type, _arg);
        if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
        {
            System.Collections.IList _list = (System.Collections.IList)Activator.CreateInstance(_type);
            foreach (string _item in _arg.Split(','))
                _list.Add(Convert(_item, _type.GetGenericArguments()[0]));
            return _list;
        }
        if (_type == typeof(Mesh))
            return Engine.SceneObjects.First(_go => _go.name == _arg).GetComponent<MeshFilter>().sharedMesh;
        return System.Convert.ChangeType(_arg, _type, CultureInfo.InvariantCulture);
    }

    private static void Press(Action _onClick)
    {
        Engine.PointerOverUI = true;
        try
        {
            _onClick();
        }
        catch (Exception _e)
        {
            Exception _inner = _e is TargetInvocationException ? _e.InnerException : _e;
            Debug.LogException(_inner);
        }
        Engine.Frame();
        Engine.PointerOverUI = false;
    }

    /// <summary>The log lines since the last report, the current page and the texts the screen shows.</summary>
    public static string Report()
    {
        StringBuilder _out = new StringBuilder();
        foreach (string _log in Engine.Log)
            _out.AppendLine("  log: " + _log);
        Engine.Log.Clear();

        UIManager _ui = UIManager.Instance;
        _out.AppendLine("page: " + _ui.currentPageIndex + " " + (_ui.currentPage == null ? "-" : _ui.currentPage.GetType().Name) + Prefabs.Tower());
        foreach (Text _text in _ui.GetComponentsInChildren<Text>())
        {
            if (!string.IsNullOrEmpty(_text.text))
                _out.AppendLine("  " + PathOf(_text.transform, _ui.transform) + ": " + _text.text);
        }
        foreach (Image _image in _ui.GetComponentsInChildren<Image>())
        {
            if (_image.fillAmount < 1f)
                _out.AppendLine("  " + PathOf(_image.transform, _ui.transform) + ": fill " + _image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        return _out.ToString().TrimEnd();
    }

    private static string PathOf(Transform _t, Transform _root)
    {
        List<string> _names = new List<string>();
        for (; _t != null && _t != _root; _t = _t.parent)
            _names.Insert(0, _t.name);
        return string.Join("/", _names);
    }
}
