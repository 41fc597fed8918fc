// The scene's parts for the level variants: the in-game page's HUD of each fever type, the crust and the stage
// prefabs (a crust is a Donut that covers layers), built blank as the scene's art would be.
using System.Linq;
using System.Reflection;
using ExtendedPrimitives;
using UnityEngine;

public static class SceneVariants
{
    private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    private static MeshRenderer pillar;

    /// <summary>
    /// The crust layer (its id the next one after the play layers): a ring whose hit drops the crust. A layer placed
    /// as it is (the finish line of a timed level) keeps its ring in the circle itself, as the prefabs do: the
    /// circle's colliders go on that ring's segments (PillarCircle.AddMesh).
    /// </summary>
    public static void Layers(LevelLoader _loader)
    {
        _loader.Layers.Add(Prefabs.Layer("LayerCrust", new[] { "FallStage", "FallStage", "FallStage", "FallStage" }, 1));
        foreach (LayerPrefab _layer in _loader.Layers)
            foreach (PillarCircle _circle in _layer.GetComponentsInChildren<PillarCircle>(true))
                _circle.visualContainer = _circle.transform;
    }

    public static void Build(InGamePage _page, DesignData _design)
    {
        ReferencesSettings _references = _design.ReferencesSettings;
        // the HUD of each fever type, inactive until its fever starts (the circular ones are the linear ones)
        UIOnFire _one = (UIOnFire)typeof(InGamePage).GetField("typeOneFireLinearProgress", Private).GetValue(_page);
        UIOnFire _two = Fever<OnFireProgress>("typeTwoFireLinearProgress", _page);
        Fever<TypeThreeFever>("typeThreeFiverProgress", _page);
        Fever<TypeFourFeverProgress>("typeFourFeverProgress", _page);
        typeof(InGamePage).GetField("typeOneFireCircularProgress", Private).SetValue(_page, _one);
        typeof(InGamePage).GetField("typeTwoFireCircularProgress", Private).SetValue(_page, _two);

        // the crust's Rigidbody is the scene's blank one
        _references.crustPrefab = Covered<Crust>("crustPrefab").GetComponent<Crust>();
        typeof(Crust).GetField("donut", Private).SetValue(_references.crustPrefab, _references.crustPrefab.GetComponent<Donut>());

        GameObject _stage = new GameObject("stageContainer");
        _references.stageContainer = _stage.AddComponent<StageContainer>();
        Engine.MarkPrefab(_stage);
        _references.stagePlate = Covered<Transform>("stagePlate");

        // the tower's pillar takes the environment's material of its material's name; each skin's is of its colour
        pillar = Scene.Add<SkinnableObject>("Pillar").gameObject.AddComponent<MeshRenderer>();
        pillar.sharedMaterial = new Material((Shader)null) { name = "Pillar" };
        foreach (EnvironmentSkin _skin in _design.EnvironmentSkinSettings.skins)
            _skin.materials.Add(new Material((Shader)null) { name = "Pillar", color = _skin.backgroundColors[0].color });
    }

    private static UIOnFire Fever<T>(string _field, InGamePage _page) where T : UIOnFire
    {
        T _fever = Scene.Add<T>(_field, _page.transform, false);
        typeof(T).GetField("animationsNames", Private).SetValue(_fever, new[] { "OnFireStart", "OnFireEnd" });
        typeof(InGamePage).GetField(_field, Private).SetValue(_page, _fever);
        return _fever;
    }

    /// <summary>A prefab of a Donut as wide as the layers' rings, carrying T.</summary>
    private static GameObject Covered<T>(string _name) where T : Component
    {
        GameObject _go = Prefabs.Disk(_name, 3.2f, 2.9f);
        if (typeof(T) != typeof(Transform))
            _go.AddComponent<T>();
        return _go;
    }

    /// <summary>The environment and the background colour, the fever while it lasts, the crusts and the stages.</summary>
    public static string Report()
    {
        EnvironmentSkin _skin = DesignData.Instance.Settings.environmentSkin;
        string _report = "\n  environment: " + (_skin == null ? "-" : _skin.environmentName + " " + _skin.backgroundType)
            + ", background " + Colour(Camera.main.backgroundColor) + ", pillar " + Colour(pillar.sharedMaterial.color);
        if (GameManager.Instance.playerManager.isInvincible)
            _report += "\n  fever: " + GameManager.Instance.userData.currentSession.currentFever.feverType + ", invincible";
        Crust[] _crusts = Engine.SceneObjects.Select(_go => _go.GetComponent<Crust>()).Where(_c => _c != null).ToArray();
        if (_crusts.Length > 0)
            _report += "\n  crusts: " + string.Join(", ", _crusts.Select(_c => _c.GetComponentInChildren<Rigidbody>().isKinematic ? "covering" : "dropping"));
        int _stages = Engine.SceneObjects.Count(_go => _go.GetComponent<StageContainer>() != null);
        if (_stages > 0)
            _report += string.Format("\n  stages: {0}, stage {1}, tower turned {2:0}", _stages,
                GameManager.Instance.levelController.currentStageIndex + 1, GameManager.Instance.levelLoader.transform.eulerAngles.y);
        return _report;
    }

    private static string Colour(Color _c)
    {
        return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", _c.r, _c.g, _c.b);
    }
}
