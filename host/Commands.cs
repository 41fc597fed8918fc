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

    /// <summary>What the scene's button calls on the active object carrying that component.</summary>
    public static void Click(string _target, params string[] _args)
    {
        int _dot = _target.LastIndexOf('.');
        string _typeName = _target.Substring(0, _dot), _methodName = _target.Substring(_dot + 1);
        string[] _nth = _typeName.Split('#');   // Type#n: the n-th active one (from 0), e.g. one item of a list
        Type _type = TypeOf(_nth[0]);
        Component _component = Find(_type, _nth.Length > 1 ? int.Parse(_nth[1]) : 0);
        MethodInfo _method = _type?.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .FirstOrDefault(_m => _m.Name == _methodName && _m.GetParameters().Length == _args.Length);
        if (_component == null || _method == null)
        {
            Debug.LogError("[Host] Nothing active to click: " + _target);
            return;
        }
        object[] _values = _method.GetParameters().Select((_p, _i) => Convert(_args[_i], _p.ParameterType)).ToArray();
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

    /// <summary>What the inspector (or typing into a field) sets: a field or property, by a path from the component.</summary>
    public static void Set(string _path, string _value)
    {
        string[] _names = _path.Split('.');
        object _owner = Find(TypeOf(_names[0]));
        for (int _i = 1; _owner != null && _i < _names.Length; _i++)
        {
            if (_owner is System.Collections.IList _items && int.TryParse(_names[_i], out int _index))
            {
                _owner = _items[_index];
                continue;
            }
            BindingFlags _flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo _field = _owner.GetType().GetField(_names[_i], _flags);
            PropertyInfo _property = _field == null ? _owner.GetType().GetProperty(_names[_i], _flags) : null;
            if (_field == null && _property == null)
                _owner = null;
            else if (_i < _names.Length - 1)
                _owner = _field != null ? _field.GetValue(_owner) : _property.GetValue(_owner);
            else if (_field != null)
                _field.SetValue(_owner, Convert(_value, _field.FieldType));
            else
                _property.SetValue(_owner, Convert(_value, _property.PropertyType));
        }
        if (_owner == null)
            Debug.LogError("[Host] Nothing active to set: " + _path);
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
