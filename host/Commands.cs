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
            case "show":
                break;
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
        Type _type = typeof(GameManager).Assembly.GetType(_typeName);
        Component _component = _type == null ? null : Engine.SceneObjects
            .Where(_go => _go.activeInHierarchy).Select(_go => _go.GetComponent(_type)).FirstOrDefault(_c => _c != null);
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

    private static object Convert(string _arg, Type _type)
    {
        if (_type.IsEnum)
            return Enum.Parse(_type, _arg);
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
        _out.AppendLine("page: " + _ui.currentPageIndex + " " + (_ui.currentPage == null ? "-" : _ui.currentPage.GetType().Name));
        foreach (Text _text in _ui.GetComponentsInChildren<Text>())
        {
            if (!string.IsNullOrEmpty(_text.text))
                _out.AppendLine("  " + PathOf(_text.transform, _ui.transform) + ": " + _text.text);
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
