// The prefabs and art the scene's assets point at, built blank: objects carrying the components their users look
// up (layer rings made with the project's own Donut, tagged as the Arrow checks), blank materials and sprites.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExtendedPrimitives;
using UnityEngine;
using UnityEngine.UI;

public static class Prefabs
{
    /// <summary>
    /// The tags of each layer's ring segments, by the level files' layer ids (LevelLoader.Layers): a safe ring, one
    /// obstacle, perfect, side perfect, hard; the finish circle is one whole ring (one hit finishes the level).
    /// </summary>
    private static readonly string[][] layerSegments =
    {
        new[] { "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "obstacle", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "Perfect", "obstacle", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "SidePerfect", "SidePerfect", "obstacle", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "obstacle", "obstacle", "obstacle", "WeakPoint", "WeakPoint", "WeakPoint" },
        new[] { "Finish" },
        new[] { "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint", "WeakPoint" },
    };

    /// <summary>The circles of each layer, one above the other (the last layer: two safe circles).</summary>
    private static readonly int[] layerCircles = { 1, 1, 1, 1, 1, 1, 2 };

    public static IEnumerable<LayerPrefab> Layers()
    {
        for (int _id = 0; _id < layerSegments.Length; _id++)
            yield return Layer("Layer" + _id, layerSegments[_id], layerCircles[_id]);
    }

    /// <summary>
    /// LayerPrefab + LayerController; its children the circles, the first on top: each a PillarCircle whose child 0
    /// is the ring: its Animation (the circle's rotation clip) turns it while it plays, and its children are the
    /// segments. Segment 0 faces the arrow when the clip starts; the ring turns one segment a second, so segment k
    /// faces it k seconds later.
    /// </summary>
    public static LayerPrefab Layer(string _name, string[] _segments, int _circles)
    {
        GameObject _root = new GameObject(_name);
        _root.tag = "layer";
        LayerPrefab _layer = _root.AddComponent<LayerPrefab>();
        _layer.LayerSize = _circles;
        LayerController _controller = _root.AddComponent<LayerController>();
        Set(_controller, "lvlFinishInstantiator", _root.AddComponent<LevelFinishInstantiator>());
        for (int _c = 0; _c < _circles; _c++)
        {
            GameObject _pillar = new GameObject("PillarCircle");
            _pillar.transform.SetParent(_root.transform, false);
            _pillar.transform.localPosition = new Vector3(0f, (_circles - 1) / 2f - _c, 0f);
            if (_segments.All(_s => _s == "Finish"))
                _pillar.tag = "Finish";
            _pillar.AddComponent<Rigidbody>().isKinematic = true;
            PillarCircle _circle = _pillar.AddComponent<PillarCircle>();
            _controller.layerCircles.Add(_circle);
            // the ring is the circle's circleAnim (the scene's blank child carrying an Animation), its segments'
            // height (0..1) centred on the circle, where the arrow flies
            Transform _ring = _circle.circleAnim.transform;
            _ring.name = "Ring";
            _ring.localPosition = new Vector3(0f, -0.5f, 0f);
            _circle.circleAnim.clip = new AnimationClip { name = "CircleRotation", length = float.PositiveInfinity };
            float _angle = 360f / _segments.Length;
            _ring.gameObject.AddComponent<RingRotation>().degreesPerSecond = _angle;
            for (int _i = 0; _i < _segments.Length; _i++)
            {
                GameObject _segment = new GameObject(_segments[_i] + _i);
                _segment.transform.SetParent(_ring, false);
                // a Donut of that angle spans from (90 - angle) to 90 degrees around y from +z: segment 0 is turned
                // to be centred on -z, where the arrow stands
                _segment.transform.localRotation = Quaternion.Euler(0f, 90f + _angle / 2f + _i * _angle, 0f);
                _segment.tag = _segments[_i];
                Donut _donut = _segment.AddComponent<Donut>();
                _donut.Angle = _angle;
                _donut.Radius = 3f;
                _donut.InnerRadius = 2f;
                _donut.RadiusSegments = 8;
                _segment.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = _segments[_i] };
            }
        }
        Engine.MarkPrefab(_root);
        return _layer;
    }

    /// <summary>The in-game page's progress animation fills the page's own progress bar; its fever HUD.</summary>
    public static void InGame(InGamePage _page)
    {
        Image _bar = Get<Image>(_page, "progressBarImage");
        SpriteFillAnimation _fill = _bar.gameObject.AddComponent<SpriteFillAnimation>();
        Set(_fill, "fillTexture", _bar);
        Set(_page, "currentProgressionAnimation", _fill);

        // the HUD of the cohort's fever (Type1): it counts the invincibility down
        OnFireManual _fever = Scene.Add<OnFireManual>("typeOneFireLinearProgress", _page.transform, false);
        typeof(OnFireManual).GetField("animationsNames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_fever, new[] { "OnFireStart", "OnFireEnd" });
        Set(_page, "typeOneFireLinearProgress", _fever);
    }

    /// <summary>
    /// What the tower shows the player: the level's layers, the segment of the circle to shoot that faces the arrow,
    /// a broken arrow, the donut counter.
    /// </summary>
    public static string Tower()
    {
        LevelLoader _loader = GameManager.Instance.levelLoader;
        PillarCircle _circle = Get<PillarCircle>(Get<LayerController>(_loader, "currentLayerController"), "currentCircle");
        if (_circle == null || !_circle.HasArrow)
            return "";
        Collider _facing = Physics.RaycastAll(_circle.transform.position - Vector3.forward * 4f, Vector3.forward, 2f)
            .Select(_hit => _hit.collider).FirstOrDefault(_c => _c.transform.parent == _circle.circleAnim.transform);
        GameObject _broken = Get<GameObject>(Get<Arrow>(_circle, "arrow"), "brokeArrowContainer");
        ScoreUpdater _counter = Get<ScoreUpdater>(_loader, "scoreUpdater");
        return "\n  tower: " + _loader.currentLevel.name + " layers " + string.Join(",", _loader.currentLevel.layers) + ", "
            + (_facing == null ? "-" : _facing.name) + " faces the arrow" + (_broken.activeSelf ? ", the arrow is broken" : "")
            + (_counter.gameObject.activeInHierarchy ? ", donut counter " + _counter.score : "");
    }

    private static T Get<T>(object _owner, string _field) where T : class
    {
        return _owner == null ? null : _owner.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_owner) as T;
    }

    /// <summary>Sets a serialized field in place of the blank placeholder the scene gave it (the placeholder goes).</summary>
    private static void Set(Component _owner, string _field, Component _value)
    {
        FieldInfo _info = _owner.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (_info.GetValue(_owner) is Component _blank && _blank != null && _blank.transform.parent == _owner.transform)
            UnityEngine.Object.DestroyImmediate(_blank.gameObject);
        _info.SetValue(_owner, _value);
    }

    /// <summary>A blank prefab carrying the component, its own references joined inside it.</summary>
    public static Component Make(Type _type, string _name)
    {
        Component _component = new GameObject(_name).AddComponent(_type);
        Engine.MarkPrefab(_component.gameObject);
        return _component;
    }

    public static GameObject Disk(string _name, float _radius = 2f, float _innerRadius = 0.1f)
    {
        GameObject _disk = new GameObject(_name);
        Donut _donut = _disk.AddComponent<Donut>();
        _donut.Radius = _radius;
        _donut.InnerRadius = _innerRadius;
        _donut.Angle = 360f;
        _disk.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = _name };
        Engine.MarkPrefab(_disk);
        return _disk;
    }

    private static GameObject Pickup(string _name, string _tag)
    {
        GameObject _pickup = new GameObject(_name);
        _pickup.tag = _tag;
        _pickup.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 4f);
        Engine.MarkPrefab(_pickup);
        return _pickup;
    }

    /// <summary>The art and prefabs the settings assets point at.</summary>
    public static void Settings(DesignData _design)
    {
        // The arrow flies on its own Rigidbody; its ray (from `col`, pointing at the ring) is as long as the
        // cohort's hitPositionOffset: at the end of the flight it reaches the ring's centre, so it meets the segment
        // in front and a pickup inside, never the back of the ring.
        GameObject _arrow = new GameObject("ArrowContainer");
        GameObject _arrowBody = new GameObject("Arrow");
        _arrowBody.transform.SetParent(_arrow.transform, false);
        Rigidbody _body = _arrowBody.AddComponent<Rigidbody>();
        _body.isKinematic = true;
        Arrow _arrowScript = _arrowBody.AddComponent<Arrow>();
        Set(_arrowScript, "rb", _body);
        _arrowScript.rayCastDistance = 2.5f;
        Get<GameObject>(_arrowScript, "brokeArrowContainer").SetActive(false);
        Get<GameObject>(_arrowScript, "finishHitArrowContainer").SetActive(false);
        Engine.MarkPrefab(_arrow);
        _design.ReferencesSettings.arrowPrefab = _arrow;

        _design.ReferencesSettings.finishObjectPrefab = new List<GameObject>();
        GameObject _wave = Disk("finishWaveAnim");
        Set(_design.ReferencesSettings.finishWaveAnim = _wave.AddComponent<FinishWaveAnimation>(), "donut", _wave.GetComponent<Donut>());

        // The pickups sit at the centre of their circle: a box filling the ring's inside, where the arrow's ray ends.
        CollectableObject _coin = Pickup("starObject", "interactable").AddComponent<CollectableObject>();
        Set(_coin, "coll", _coin.GetComponent<BoxCollider>());
        _design.ReferencesSettings.starObject = _design.ReferencesSettings.heightStarObject = _coin;
        GameObject _lightning = Pickup("lightingFloatingObj", "Lightning");
        Set(_lightning.AddComponent<LightningObject>(), "parent", _lightning.transform);
        _design.ReferencesSettings.lightingFloatingObj = _lightning;
        _design.ReferencesSettings.insideFill = Disk("insideFill");
        _design.ReferencesSettings.bigInnerNbFill = Disk("bigInnerNbFill");
        _design.ReferencesSettings.smallInnerNbFill = Disk("smallInnerNbFill");

        BasePlayer _player = (BasePlayer)Make(typeof(DefaultPlayer), "Player");
        _design.PlayerSettings.playerMechanics.Add(_player);

        foreach (ScriptableObject _asset in new ScriptableObject[] { _design.Settings, _design.PlayerSettings,
            _design.EnvironmentSkinSettings, _design.CohortSettings, _design.ReferencesSettings })
            Blank(_asset, 0);
        // each skin's arrow is a mesh, as Arrow colours it
        foreach (PlayerSkin _skin in _design.PlayerSettings.playersSkins)
            _skin.normalArrow.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "normalArrow" };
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

/// <summary>
/// The circle's rotation clip: while the ring's Animation plays, the ring turns (from where the clip starts) by
/// degreesPerSecond; when it stops, the ring stays where it is.
/// </summary>
public class RingRotation : MonoBehaviour
{
    public float degreesPerSecond;

    private Animation circleAnim;
    private float startTime = -1f;

    private void Awake()
    {
        circleAnim = GetComponent<Animation>();
    }

    private void Update()
    {
        if (!circleAnim.isPlaying)
        {
            startTime = -1f;
            return;
        }
        if (startTime < 0f)
            startTime = Time.time;
        transform.localRotation = Quaternion.Euler(0f, -degreesPerSecond * (Time.time - startTime), 0f);
    }
}
