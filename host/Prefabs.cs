// The prefabs and art the scene's assets point at, built blank: objects carrying the components their users look
// up (layer rings made with the project's own Donut, tagged as the Arrow checks), blank materials and sprites.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExtendedPrimitives;
using UnityEngine;

public static class Prefabs
{
    /// <summary>The tags of each layer's ring segments, by the level files' layer ids (LevelLoader.Layers).</summary>
    private static readonly string[][] layerSegments =
    {
        new[] { "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "obstacle", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "Perfect", "obstacle", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "SidePerfect", "SidePerfect", "obstacle", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "obstacle", "obstacle", "obstacle", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "Finish", "Finish", "Finish", "Finish", "Finish", "Finish" },
    };

    public static IEnumerable<LayerPrefab> Layers()
    {
        for (int _id = 0; _id < layerSegments.Length; _id++)
            yield return Layer("Layer" + _id, layerSegments[_id]);
    }

    /// <summary>LayerPrefab + LayerController; child 0 a PillarCircle whose child 0 is the ring's segments.</summary>
    public static LayerPrefab Layer(string _name, string[] _segments)
    {
        GameObject _root = new GameObject(_name);
        _root.tag = "layer";
        GameObject _pillar = new GameObject("PillarCircle");
        _pillar.transform.SetParent(_root.transform, false);
        if (_segments.All(_s => _s == "Finish"))
            _pillar.tag = "Finish";
        GameObject _ring = new GameObject("Ring");
        _ring.transform.SetParent(_pillar.transform, false);
        float _angle = 360f / _segments.Length;
        for (int _i = 0; _i < _segments.Length; _i++)
        {
            GameObject _segment = new GameObject(_segments[_i] + _i);
            _segment.transform.SetParent(_ring.transform, false);
            _segment.transform.localRotation = Quaternion.Euler(0f, _i * _angle, 0f);
            _segment.tag = _segments[_i];
            Donut _donut = _segment.AddComponent<Donut>();
            _donut.Angle = _angle;
            _donut.Radius = 3f;
            _donut.InnerRadius = 2f;
            _donut.RadiusSegments = 8;
            _segment.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = _segments[_i] };
        }
        _pillar.AddComponent<Rigidbody>().isKinematic = true;
        PillarCircle _circle = _pillar.AddComponent<PillarCircle>();
        _circle.circleAnim = _pillar.AddComponent<Animation>();
        LayerPrefab _layer = _root.AddComponent<LayerPrefab>();
        _layer.LayerSize = 1f;
        LayerController _controller = _root.AddComponent<LayerController>();
        _controller.layerCircles.Add(_circle);
        Engine.MarkPrefab(_root);
        return _layer;
    }

    /// <summary>A blank prefab carrying the component, its own references joined inside it.</summary>
    public static Component Make(Type _type, string _name)
    {
        Component _component = new GameObject(_name).AddComponent(_type);
        Engine.MarkPrefab(_component.gameObject);
        return _component;
    }

    private static GameObject Disk(string _name)
    {
        GameObject _disk = new GameObject(_name);
        Donut _donut = _disk.AddComponent<Donut>();
        _donut.Radius = 2f;
        _donut.InnerRadius = 0.1f;
        _donut.Angle = 360f;
        _disk.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = _name };
        Engine.MarkPrefab(_disk);
        return _disk;
    }

    /// <summary>The art and prefabs the settings assets point at.</summary>
    public static void Settings(DesignData _design)
    {
        GameObject _arrow = new GameObject("ArrowContainer");
        GameObject _arrowBody = new GameObject("Arrow");
        _arrowBody.transform.SetParent(_arrow.transform, false);
        _arrowBody.AddComponent<Arrow>();
        Engine.MarkPrefab(_arrow);
        _design.ReferencesSettings.arrowPrefab = _arrow;

        _design.ReferencesSettings.insideFill = Disk("insideFill");
        _design.ReferencesSettings.bigInnerNbFill = Disk("bigInnerNbFill");
        _design.ReferencesSettings.smallInnerNbFill = Disk("smallInnerNbFill");

        BasePlayer _player = (BasePlayer)Make(typeof(BasePlayer), "Player");
        _design.PlayerSettings.playerMechanics.Add(_player);

        foreach (ScriptableObject _asset in new ScriptableObject[] { _design.Settings, _design.PlayerSettings,
            _design.EnvironmentSkinSettings, _design.CohortSettings, _design.ReferencesSettings })
            Blank(_asset, 0);
    }

    /// <summary>
    /// Gives an asset's empty references blank art: materials, sprites, clips and prefabs named after the field.
    /// The weapon prefab stays empty: the arrow then comes from ReferencesSettings.arrowPrefab.
    /// </summary>
    private static void Blank(object _owner, int _depth)
    {
        if (_owner == null || _depth > 4)
            return;
        foreach (FieldInfo _field in Scene.SerializedFields(_owner.GetType()))
        {
            Type _type = _field.FieldType;
            object _value = _field.GetValue(_owner);
            if (typeof(UnityEngine.Object).IsAssignableFrom(_type))
            {
                if (_value as UnityEngine.Object != null || _field.Name == "weaponPrefab" || typeof(ScriptableObject).IsAssignableFrom(_type))
                {
                    if (_value is ScriptableObject)
                        Blank(_value, _depth + 1);
                    continue;
                }
                if (_type == typeof(GameObject))
                {
                    GameObject _go = new GameObject(_field.Name);
                    Engine.MarkPrefab(_go);
                    _field.SetValue(_owner, _go);
                }
                else if (typeof(Component).IsAssignableFrom(_type))
                {
                    if (!_type.IsAbstract)
                        _field.SetValue(_owner, Make(_type, _field.Name));
                }
                else
                {
                    UnityEngine.Object _art = _type == typeof(Material) ? new Material((Shader)null) : (UnityEngine.Object)Activator.CreateInstance(_type, true);
                    _art.name = _field.Name;
                    _field.SetValue(_owner, _art);
                }
            }
            else if (_value is IList _list && !(_value is Array && _type.GetElementType().IsPrimitive))
            {
                Type _element = _type.IsArray ? _type.GetElementType() : _type.GetGenericArguments().FirstOrDefault();
                if (_element == typeof(GameObject) && _list.Count == 0 && !_type.IsArray)
                {
                    GameObject _go = new GameObject(_field.Name);
                    Engine.MarkPrefab(_go);
                    _list.Add(_go);
                }
                foreach (object _item in _list)
                {
                    if (_item != null && _item.GetType().IsClass && !(_item is string) && !(_item is UnityEngine.Object))
                        Blank(_item, _depth + 1);
                }
            }
            else if (_value != null && _type.IsClass && _type != typeof(string) && _type.IsDefined(typeof(SerializableAttribute)))
            {
                Blank(_value, _depth + 1);
            }
        }
    }
}
