/*
 * Exercises the level-design and debug tools that live in the loaded scene: the level generator's
 * save, load, preview and generate commands, the level and cohort previews, the dev level loader,
 * the debug level editor, the FPS counter, the procedural primitives (cube, cone, chart, UV
 * render, normals) and the generator data classes. Tools are found in the scene by type and driven
 * through the command layer, and results are checked against the level loader's current level, the
 * tagged layer objects in the scene and the files written under the Resources folder. The instance
 * Run helper appends every command's output to a log, so one check at the end of a test catches an
 * exception logged at any step.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExtendedPrimitives;
using UnityEngine;
using Xunit;

public class ToolsTests
{
    private static string Boot()
    {
        Scene.Load(null);
        Engine.Frame();
        // Returns the report after the first frame so a test can assert on the booted scene
        // without a second command.
        return Commands.Report();
    }

    private static string[] Layers()
    {
        // Names of every object tagged "layer"; the tests compare these sequences in order, so
        // they depend on the order the engine returns tagged objects in.
        return GameObject.FindGameObjectsWithTag("layer").Select(_go => _go.name).ToArray();
    }

    /// <summary>The names of the layers a level's ids put in the scene.</summary>
    private static IEnumerable<string> Names(IEnumerable<int> _ids)
    {
        // Unity appends "(Clone)" to instantiated objects, so the expected name of layer id 2 is
        // the prefab's name plus that suffix.
        return _ids.Select(_id => GameManager.Instance.levelLoader.Layers[_id].name + "(Clone)");
    }

    private static List<int> Level(string _name)
    {
        // Parses the named level file through the loader and keeps only its layer id list.
        return GameManager.Instance.levelLoader.GetLevelDataFromString(_name).layers;
    }

    private static T Tool<T>() where T : Component
    {
        // Finds the first active object of that type in the scene; a test using it relies on the
        // scene holding one instance of the tool.
        return (T)Object.FindObjectOfType(typeof(T));
    }

    /// <summary>
    /// Instance state: xUnit makes a new test-class instance per test, so the log starts empty in
    /// each test.
    /// </summary>
    private string log = "";

    /// <summary>Runs a command and keeps what it printed, so a test can look at every step's log.</summary>
    private string Run(string _command)
    {
        string _screen = Commands.Run(_command);
        log += _screen;
        return _screen;
    }

    [Fact]
    public void TheGeneratorSavesALevelLoadsItBackPreviewsGeneratesAndClears()
    {
        Boot();
        // With two repeats the saved file holds the three layers twice, then 5 and 0, keyed "0" to
        // "7" as one-element lists.
        Run("set LevelGenerator.repeatTimes 2");
        Run("click LevelGenerator.Save");
        string _file = Application.dataPath + "/Resources/Levels/Generated.txt";
        Assert.Equal("{\"Name\":\"Generated\",\"Endless\":true,\"Layers\":{\"0\":[1],\"1\":[2],\"2\":[3],\"3\":[1],\"4\":[2],\"5\":[3],\"6\":[5],\"7\":[0]}}",
            File.ReadAllText(_file));

        Run("click LevelGenerator.Clear");
        Assert.Empty(Layers());
        Run("set LevelGenerator.repeatTimes 1");
        // Loading back with one repeat gives seven layers: the trailing 0 of the saved file is not
        // in the loaded list.
        Run("click LevelGenerator.Load");
        Assert.Equal(new List<int> { 1, 2, 3, 1, 2, 3, 5 }, GameManager.Instance.levelLoader.currentLevel.layers);
        Run("click LevelGenerator.Save");
        // Saving the reloaded level must write the same entries at keys 5 and 6 as the first save.
        Assert.Contains("\"5\":[3],\"6\":[5]", File.ReadAllText(_file));

        Run("click LevelGenerator.PreviewLayer");
        Assert.Equal("SomeName", GameManager.Instance.levelLoader.currentLevel.name);
        Run("click LevelGenerator.Generate Generated 1");
        // Generating level "Generated" with argument 1 puts only layer id 2 in the scene.
        Assert.Equal(Names(new[] { 2 }), Layers());
        Run("click LevelGenerator.Clear");
        Assert.Empty(Layers());
        // One check over every command's output, since any step may have logged the exception.
        Assert.DoesNotContain("[Exception]", log);
    }

    [Fact]
    public void ThePreviewsLayOutLayersLevelsCohortAndEndlessSideBySide()
    {
        Boot();
        Run("click LevelLoaderPreview.DisplayLayers");
        GameObject[] _layers = GameObject.FindGameObjectsWithTag("layer");
        Assert.Equal(GameManager.Instance.levelLoader.Layers.Count, _layers.Length);
        // The layer preview places layers 25 units apart along x, starting at 0.
        Assert.Equal(new[] { 0f, 25f, 50f }, _layers.Take(3).Select(_l => _l.transform.position.x));

        Run("click LevelLoaderPreview.DisplayLevels");
        // Level previews place L1's layers followed by L2's.
        Assert.Equal(Names(Level("L1").Concat(Level("L2"))), Layers());
        // Cohort levels are previewed in the order given, here index 3 then index 1 of the default
        // cohort's list.
        Run("set LevelLoaderPreview.cohortToPreview.levelsToLoad 3,1");
        Run("click LevelLoaderPreview.DisplayCohortLevels");
        List<LevelStruct> _cohort = DesignData.Instance.CohortSettings.GetCohort("default").mainEndlessLevels;
        Assert.Equal(Names(Level(_cohort[3].level).Concat(Level(_cohort[1].level))), Layers());
        LevelGenerator _generator = Tool<LevelGenerator>();
        _generator.GetLevelDataFromString("Endless");
        // The generator's endless chunk list is read after parsing "Endless", and the preview is
        // compared with it.
        LayerStruct[] _chunks = _generator.endlessList;
        Run("click LevelLoaderPreview.DisplayEndless");
        // The default endless preview shows every chunk but the last, flattened in order.
        Assert.Equal(Names(_chunks.Take(_chunks.Length - 1).SelectMany(_c => _c.layers)), Layers());
        Run("set LevelLoaderPreview.endlessChunk 2");
        Run("click LevelLoaderPreview.DisplayEndless");
        Assert.Equal(Names(_chunks[2].layers), Layers());
        // Previewing one chunk also makes its layers the loader's current level.
        Assert.Equal(_chunks[2].layers, GameManager.Instance.levelLoader.currentLevel.layers);

        Run("click CostumLayersPreview.CreateLayersFromList");
        Run("click CostumLayersPreview.CreateLayersFromString Endless");
        CostumLayersPreview _custom = Tool<CostumLayersPreview>();
        // The custom preview's second child gets one object per layer prefab; its first child gets
        // every layer of every endless chunk.
        Assert.Equal(GameManager.Instance.levelLoader.Layers.Count, _custom.transform.GetChild(1).childCount);
        Assert.Equal(_chunks.Sum(_c => _c.layers.Count), _custom.transform.GetChild(0).childCount);
        Assert.DoesNotContain("[Exception]", log);
    }

    [Fact]
    public void TheDevLevelLoaderStaysInertUntilEnabledThenLoadsALevelAndATapStartsIt()
    {
        Boot();
        Run("click UIManager.ChangePage 1");
        Run("tap");
        // Before the loader is enabled a tap on page 1 must not start play.
        Assert.NotEqual(PlayerState.ALIVE, PlayerController.playerState);

        Run("click LevelLoaderManager.set_enabled true");
        Run("click LevelLoaderManager.LoadLevel");
        Assert.Equal(Level("L2"), GameManager.Instance.levelLoader.currentLevel.layers);
        // Every layer the enabled loader creates is parented directly under the loader's
        // transform.
        Assert.All(GameObject.FindGameObjectsWithTag("layer"), _layer => Assert.Equal(Tool<LevelLoaderManager>().transform, _layer.transform.parent));
        Run("tap");
        Assert.Equal(PlayerState.ALIVE, PlayerController.playerState);
        // A level started this way has an empty level name in the level controller.
        Assert.Equal("", GameManager.Instance.levelController.currentLevel.level);

        Run("click LevelLoaderManager.LoadEndlessLevel");
        Assert.Equal(new List<int> { 1 }, GameManager.Instance.levelLoader.currentLevel.layers);
        // The endless load sets both the normal and the endless layer lists to the single id 1.
        Assert.Equal(new List<int> { 1 }, GameManager.Instance.levelLoader.currentLevel.endlesLayers);
        Assert.DoesNotContain("[Exception]", log);
    }

    [Fact]
    public void TheDebugLevelEditorShowsTheChunksAddsAndRemovesOneAndPlaysTheEditedLevel()
    {
        Boot();
        Run("click MainPage.OnEditDebugLevel");
        // The editor starts with five chunk rows, counted in the scene dump by their field path.
        Assert.Equal(5, Run("show").Split('\n').Count(_l => _l.Contains("field elemPrefab(Clone)/field")));

        Run("set EditDebugLevel.addInputField.text 2");
        Run("click EditDebugLevel.AddChunckAtPos");
        // Adding at position 2 leaves "[1,2]" followed by a new empty chunk in the dump; carriage
        // returns are dropped so the check works with either line ending.
        Assert.Contains("field elemPrefab(Clone)/field: [1,2]\n  field elemPrefab(Clone)/field: []\n", Run("show").Replace("\r", ""));
        Run("click EditDebugLevel.PlayDebugLevel");
        Assert.Equal("DebugLevel", GameManager.Instance.levelLoader.currentLevel.name);
        // The played level is named DebugLevel and, after its first two layers, ends with 3 then
        // 5.
        Assert.Equal(new[] { 3, 5 }, GameManager.Instance.levelLoader.currentLevel.layers.Skip(2));

        Run("click MainPage.OnEditDebugLevel");
        // Chunk row 2 is set to [4] before row 0 is removed, so the row numbers used here refer to
        // the list as it stands before the removal.
        Run("set EditDebugLevelElem#2.field.text [4]");
        Run("set EditDebugLevel.removeInputField.text 0");
        Run("click EditDebugLevel.RemoveChunckAtPos");
        Run("click EditDebugLevel.PlayDebugLevel");
        List<int> _played = GameManager.Instance.levelLoader.currentLevel.layers;
        Assert.Equal(new[] { 4, 3, 5 }, _played.Skip(1));
        // The first layer may be 1 or 2, so only membership is checked for it.
        Assert.Contains(_played[0], new[] { 1, 2 });
        Assert.DoesNotContain("[Exception]", log);
    }

    [Fact]
    public void TheFpsCounterAndDisplayShowTheLoopsFrameRate()
    {
        Boot();
        Engine.Run(2f);
        string _screen = Commands.Run("show");
        // After two seconds the counter reports 60 frames a second and the display shows 1000/60 ≈
        // 16.7 ms.
        Assert.Contains("FPSCounter: 60", _screen);
        Assert.Contains("FPSDisplay: 16.7 ms (60 fps)", _screen);
    }

    [Fact]
    public void ShowPrintsTheMeshesAndASizeChangeKeepsTheTopologyWhileSegmentsRebuildIt()
    {
        // Boot returns the first report and the show command appends the mesh dump; the default
        // cube has 658 vertices and a unit size.
        Assert.Contains("mesh Cube: vertices 658, triangles 1164, bounds center (0.00, 0.00, 0.00) size (1.00, 1.00, 1.00)", Boot() + Commands.Run("show"));
        Cube _cube = Tool<Cube>();
        Commands.Run("click Cube.Apply");
        FilletCorner _corner = _cube.Corners[0];

        Commands.Run("set Cube.Width 3");
        Commands.Run("click Cube.Apply");
        // Changing only the width keeps the same corner objects and the same vertex and triangle
        // counts; just the bounds grow to 3 on x.
        Assert.Same(_corner, _cube.Corners[0]);
        Assert.Contains("mesh Cube: vertices 658, triangles 1164, bounds center (0.00, 0.00, 0.00) size (3.00, 1.00, 1.00)", Commands.Run("show"));

        Commands.Run("set Cube.FilletSegments 2");
        Commands.Run("click Cube.Apply");
        // Changing the fillet segment count replaces the corner objects and rebuilds the mesh,
        // here down to 82 vertices and 108 triangles.
        Assert.NotSame(_corner, _cube.Corners[0]);
        Assert.Contains("mesh Cube: vertices 82, triangles 108,", Commands.Run("show"));
    }

    [Fact]
    public void TheConeChartStacksItsConesByTheirValues()
    {
        Boot();
        Commands.Run("set ConeChart.ConstantHeight true");
        Commands.Run("set ConeChart.Height 3");
        Engine.Frame();
        ConeChart _chart = Tool<ConeChart>();
        // With a constant height of 3 the three cones get heights 0.5, 1 and 1.5, which sum to 3.
        Assert.Equal(new[] { 0.5f, 1f, 1.5f }, _chart.Elements.Select(_e => _e.Primitive.Height));
        // Each cone sits on top of the ones before it: its y is the sum of the earlier heights, 0,
        // 0.5 and 0.5 + 1 = 1.5.
        Assert.Equal(new[] { 0f, 0.5f, 1.5f }, _chart.Elements.Select(_e => _e.Primitive.transform.localPosition.y));
        // Bottom radii fall by one third of each cone's base height from 2: 2 − 0.5/3 ≈ 1.833 and
        // 2 − 1.5/3 = 1.5.
        Assert.Equal(new[] { 2f, 1.833f, 1.5f }, _chart.Elements.Select(_e => (float)System.Math.Round(_e.Primitive.BottomRadius, 3)));
    }

    [Fact]
    public void TheUvRenderWritesAPngOfTheRequestedSize()
    {
        Boot();
        string _png = Path.Combine(Path.GetTempPath(), "ToolsTests-uv.png");
        Commands.Run("click ExtendedPrimitivesUVRender.SaveToFile 96 " + _png + " Donut");
        byte[] _bytes = File.ReadAllBytes(_png);
        File.Delete(_png);
        // In a PNG file the IHDR width and height are big-endian 4-byte values at bytes 16–19 and
        // 20–23, so 96 shows up as the low bytes 19 and 23.
        Assert.Equal(96, _bytes[19]);
        Assert.Equal(96, _bytes[23]);
    }

    [Theory]
    [InlineData(64, 8, 8)]
    public void ConeCountsFollowItsSegments(int _radius, int _top, int _bottom)
    {
        Boot();
        Cone _cone = Tool<Cone>();
        _cone.RadiusSegments = _radius;
        _cone.TopFilletSegments = _top;
        _cone.BottomFilletSegments = _bottom;
        _cone.Apply();
        // For 64 radius segments and 8 + 8 fillet segments: 65 × 18 + 2 × 66 = 1302 vertices.
        Assert.Equal((_radius + 1) * (_top + _bottom + 2) + 2 * (_radius + 2), _cone.VisualMesh.vertexCount);
        // The index count is 3 × 2 × 64 × 18 = 6912, that is 2304 triangles.
        Assert.Equal(3 * 2 * _radius * (_top + _bottom + 2), _cone.VisualMesh.triangles.Length);
    }

    [Fact]
    public void NoMeshHasADegenerateNormalAndTheConvexOnesFaceOutward()
    {
        Boot();
        // Checks every primitive under the scene's meshes root, not just one of each kind.
        foreach (ExtendedPrimitive _primitive in SceneTools.Meshes.GetComponentsInChildren<ExtendedPrimitive>())
        {
            Mesh _mesh = _primitive.VisualMesh;
            Assert.Equal(_mesh.vertexCount, _mesh.normals.Length);
            // Normals must be unit length within one percent, which rules out zero normals.
            Assert.All(_mesh.normals, _n => Assert.InRange(_n.magnitude, 0.99f, 1.01f));
            Assert.All(_mesh.triangles, _i => Assert.InRange(_i, 0, _mesh.vertexCount - 1));
            // Donut and Pie meshes are skipped for the outward test only, since their normals need
            // not point away from the vertex average.
            if (_primitive is Donut || _primitive is Pie)
                continue;
            Vector3 _center = _mesh.vertices.Aggregate(Vector3.zero, (_sum, _v) => _sum + _v) / _mesh.vertexCount;
            // A normal faces outward when its dot product with the vertex minus the mesh's average
            // vertex is not negative, with 0.001 of tolerance.
            Assert.All(Enumerable.Range(0, _mesh.vertexCount), _i => Assert.True(Vector3.Dot(_mesh.normals[_i], _mesh.vertices[_i] - _center) > -0.001f, _primitive.name + " " + _i));
        }
    }

    [Fact]
    public void TheGeneratorsJsonRoundTrips()
    {
        Boot();
        LevelGenerator _generator = Tool<LevelGenerator>();
        // Writes the generator's JSON for a normal level where the loader reads level files, so
        // the next call can load it by name.
        File.WriteAllText(Application.dataPath + "/Resources/Levels/RoundTrip.txt", _generator.GetJsonStringForNormalLevel("RoundTrip", new List<int> { 0, 3, 5 }));

        LevelData _level = _generator.GetLevelDataFromString("RoundTrip");
        Assert.Equal("RoundTrip", _level.name);
        Assert.Equal(new List<int> { 0, 3, 5 }, _level.layers);
    }

    [Fact]
    public void CohortGeneratorInfoComputesComplexityIntervalsAndRespiroLevels()
    {
        CohortGeneratorInfo _info = new CohortGeneratorInfo("c");
        _info.numberOfLevels = 11;
        _info.StartEasy = 100;
        _info.EndHard = 100;
        _info.IntervalNb = 1;
        _info.intervalList[0].Max = 11;
        _info.intervalList[0].Length = 4;
        int _easy = 0, _medium = 0, _hard = 0;
        // With one interval of max 11 and length 4, level 0 is expected to give 4 easy, 4 medium
        // and 4 hard.
        _info.GetComplexity(0, ref _easy, ref _medium, ref _hard);
        Assert.Equal((4, 4, 4), (_easy, _medium, _hard));
        // The same counters are passed on by ref, and level 5 overwrites them with 2, 0 and 2.
        _info.GetComplexityNumber(5, ref _easy, ref _medium, ref _hard);
        Assert.Equal((2, 0, 2), (_easy, _medium, _hard));
        // Level index 11 gives −1 from the interval lookup.
        Assert.Equal(-1, _info.GetNbOfLayersByInterval(11));
        string _error = null;
        Assert.True(_info.IsIntervalCorrect(ref _error));

        _info.respiroStep = 3;
        _info.respiroSize = 1;
        // With step 3 and size 1 the result repeats true, true, false, so levels 2 and 5 are the
        // false ones.
        Assert.Equal(new[] { true, true, false, true, true, false, true }, Enumerable.Range(0, 7).Select(_info.IsRespiroLevel));
    }

    [Fact]
    public void RiskAndRewardListsThePositionsBetweenStartAndEnd()
    {
        RiskAndReward _rr = new RiskAndReward();
        _rr.CohortName = "c";
        _rr.End = 4;
        // End is set before Start; keys are built from the cohort name, and these bounds give
        // three entries, "c_1" to "c_3".
        _rr.Start = 2;
        Assert.Equal(new[] { "c_1", "c_2", "c_3" }, _rr.replacePositions.Keys);
    }

    [Fact]
    public void RiskAndRewardKeepsTheEditorsSettingsWhenItsAssetIsSavedAndReloaded()
    {
        GeneratorInfo _asset = ScriptableObject.CreateInstance<GeneratorInfo>();
        _asset.rrInfo.CohortName = "c";
        _asset.rrInfo.End = 4;
        _asset.rrInfo.Start = 2;
        _asset.rrInfo.RRLevelPercentage = 30;
        _asset.rrInfo.LayerNumbers = 2;
        _asset.rrInfo.RRLayerNb = 2;
        // the asset written and read back with the engine's serialization rules
        GeneratorInfo _reloaded = ScriptableObject.CreateInstance<GeneratorInfo>();
        // ToJson and FromJsonOverwrite apply Unity's serialization rules, so only fields that
        // serializer keeps survive the round trip.
        JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(_asset), _reloaded);
        RiskAndReward _rr = _reloaded.rrInfo;
        Assert.Equal(("c", 2, 4, 30f, 2), (_rr.CohortName, _rr.Start, _rr.End, _rr.RRLevelPercentage, _rr.LayerNumbers));

        _rr.RRLayerNb = 3;
        // Setting the layer count property resizes the index list to match.
        Assert.Equal(3, _rr.rrLayerIndex.Count);
    }
}
