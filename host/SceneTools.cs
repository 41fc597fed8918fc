// The developer tools in the host's scene, as the project's dev scene holds them: the level generator, the
// previews and the dev level loader on the scene's LevelLoader, the FPS counter and display, the UV render and a
// few meshes made with the library's own Create. Their inspector values are set here; the dev level loader, whose
// Start and Update would take over the game's start, stays disabled until a command enables it.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using ExtendedPrimitives;
using UnityEngine;
using UnityEngine.UI;

public static class SceneTools
{
    /// <summary>The parent of the meshes the tools made; the host's show prints them.</summary>
    public static Transform Meshes { get; private set; }

    /// <summary>The roots of the tools' objects: with the UI, what the host's click reaches.</summary>
    public static List<Transform> Roots { get; private set; }

    public static void Add(LevelLoader _loader)
    {
        int _before = Engine.SceneObjects.Count();
        // Unity loads from every Resources folder under the project; the stand-in from the build's one.
        LevelGenerator.LEVEL_SAVE_PATH = "/Resources/Levels/";
        int _finish = _loader.Layers.FindIndex(_l => _l.transform.GetChild(0).CompareTag("Finish"));

        LevelGenerator _generator = Scene.Add<LevelGenerator>("LevelGenerator");
        Set(_generator, "levelName", "Generated");
        Set(_generator, "layers", _loader.Layers.Skip(1).Take(3).ToList());
        _generator.endLayer = _finish;

        LevelLoaderPreview _preview = Scene.Add<LevelLoaderPreview>("LevelLoaderPreview");
        _preview.layersToPreview = Enumerable.Range(0, _loader.Layers.Count).ToList();
        _preview.levelsToPreview = new[] { "L1", "L2" }.ToList();
        _preview.endless = "Endless";
        _preview.cohortToPreview = new CohortPreviewStruct { cohortName = "default", levelsToLoad = new[] { 0 }.ToList() };

        CostumLayersPreview _custom = Scene.Add<CostumLayersPreview>("CostumLayersPreview");
        _custom.transform.position = new Vector3(-100f, 0f, 0f);
        Set(_custom, "layersPref", _loader.Layers.Select(_l => _l.gameObject).ToList());
        _custom.levelTXTName = "Endless";

        LevelLoaderManager _manager = Scene.Add<LevelLoaderManager>("LevelLoaderManager");
        _manager.enabled = false;
        _manager.cohortId = "default";
        _manager.levelName = "L2";
        _manager.layerId = 1;

        Scene.Add<FPSCounter>("FPSCounter");
        Scene.Add<FPSDisplay>("FPSDisplay");
        Scene.Add<ExtendedPrimitivesUVRender>("ExtendedPrimitivesUVRender");

        Meshes = new GameObject("Meshes").transform;
        Meshes.position = new Vector3(100f, 0f, 0f);
        Mesh(Cube.Create(false), "Cube");
        Mesh(Cone.Create(false), "Cone");
        Mesh(NGon.Create(false), "NGon");
        Mesh(Pie.Create(false), "Pie");
        Mesh(Donut.Create(false), "Donut");
        ConeChart _chart = new GameObject("ConeChart").AddComponent<ConeChart>();
        _chart.transform.SetParent(Meshes, false);
        for (int _i = 0; _i < 3; _i++)
        {
            Cone _cone = Cone.Create(false);
            _cone.name = "ChartCone" + _i;
            _cone.transform.SetParent(_chart.transform, false);
            _chart.Elements.Add(new ConeChart.Element(_cone) { Value = _i + 1 });
        }
        Roots = Engine.SceneObjects.Skip(_before).Select(_go => _go.transform.root).Distinct().ToList();
    }

    /// <summary>What the tools show: the meshes made, the FPS counter and display, the text typed in the UI's fields.</summary>
    public static string Report()
    {
        StringBuilder _out = new StringBuilder();
        foreach (MeshFilter _filter in Meshes.GetComponentsInChildren<MeshFilter>())
        {
            Mesh _mesh = _filter.sharedMesh;
            _out.Append("\n  mesh " + _filter.name + ": vertices " + _mesh.vertexCount + ", triangles " + _mesh.triangles.Length / 3
                + ", bounds center " + _mesh.bounds.center + " size " + _mesh.bounds.size);
        }
        FPSCounter _counter = (FPSCounter)Object.FindObjectOfType(typeof(FPSCounter));
        FPSDisplay _display = (FPSDisplay)Object.FindObjectOfType(typeof(FPSDisplay));
        typeof(FPSDisplay).GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(_display, null);
        _out.Append("\n  FPSCounter: " + _counter.GetComponentInChildren<Text>().text + "\n  FPSDisplay: " + GUI.lastLabel);
        foreach (InputField _field in UIManager.Instance.GetComponentsInChildren<InputField>())
        {
            if (!string.IsNullOrEmpty(_field.text))
                _out.Append("\n  field " + _field.transform.parent.name + "/" + _field.name + ": " + _field.text);
        }
        return _out.ToString();
    }

    private static void Mesh(ExtendedPrimitive _primitive, string _name)
    {
        _primitive.name = _name;
        _primitive.transform.SetParent(Meshes, false);
    }

    private static void Set(Component _tool, string _field, object _value)
    {
        _tool.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_tool, _value);
    }
}
