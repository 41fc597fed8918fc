/*
 * Builds, saves and reads level JSON and hands the resulting LevelData to LevelLoader. An endless
 * level stores "Layers" as an object whose keys "0", "1" and so on map to arrays of layer indices;
 * a normal level stores a flat array. GenerateList turns the serialized prefab list into
 * endlessList. Each read through GetLevelDataFromString also overwrites endlessList and
 * layersInstantiated.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

[System.Serializable]
public struct LayerStruct
{
	public List<int> layers;
	
	public LayerStruct(List<int> _layers)
	{
		this.layers = _layers;
	}
}

public class LevelGenerator : MonoBehaviour
{
	/// <summary>
	/// Writes go under Application.dataPath through LEVEL_SAVE_PATH, while reads use
	/// LEVEL_LOAD_PATH relative to a Resources folder.
	/// </summary>
	public static string LEVEL_SAVE_PATH = "/DynamicAssets/Resources/Levels/";
	public static string LEVEL_LOAD_PATH = "Levels/";
	public static string LEVEL_FILE_EXT = ".txt";
	[Header("References")]
	[SerializeField] string levelName;
	public static string LAYERS_TAG = "layer";
	
	[Space]
	[SerializeField] List<LayerPrefab> layers;

	/// <summary>
	/// emptyLayer and endLayer are indices into levelLoader.Layers, appended as the last two
	/// chunks.
	/// </summary>
	public int emptyLayer = 0;
	
	[HideInInspector]
	public LayerStruct[] endlessList;
	[SerializeField] public LevelLoader levelLoader;
	[HideInInspector]
	public World worldPosition;
	
	[SerializeField] int repeatTimes = 1;
	
	[Space(10)]
	public int endLayer = 1;
	
	[Space(10)]
	[HideInInspector]
	public List<int> layersInstantiated = new List<int>();
	
    public void Generate(string _level, int _id = -1)
	{
		LevelData level = GetLevelDataFromString(_level, _id);
		levelLoader.LoadLevel(level, worldPosition);
	}
	
	public void PreviewLayer()
	{
		GenerateList();
		Clear();
		levelLoader.LoadLevel(new LevelData("SomeName", endlessList), DesignData.Instance.Settings.mainEndlessWorld);
	}
	
	/// <summary>
	/// Makes one single-layer chunk per prefab, repeated repeatTimes times, then adds an end chunk
	/// and an empty chunk. Prefabs A and B with repeatTimes 2 give
	/// [A],[B],[A],[B],[endLayer],[emptyLayer]. A prefab missing from levelLoader.Layers gets -1
	/// from IndexOf.
	/// </summary>
	void GenerateList()
	{
		List<LayerStruct> list = new List<LayerStruct>();
		for (int i = 0; i < repeatTimes; i++)
		{
			for (int j = 1; j <= layers.Count; j++)
			{
				int index = levelLoader.Layers.IndexOf(layers[j-1]);
				list.Add(new LayerStruct(new List<int>() { index }));
			}
		}
		list.Add(new LayerStruct(new List<int>() { endLayer }));
		list.Add(new LayerStruct(new List<int>() { emptyLayer }));
		endlessList = list.ToArray();
	}
	
	public void Save()
	{
		GenerateList();
		SaveEndless(levelName, GetJsonStringForEndlessLevel(levelName, endlessList));
	}
	
	public void SaveEndless(string _level, string _endless)
	{		
		if(!string.IsNullOrEmpty(_level) && !string.IsNullOrEmpty(_endless))
		{		
			File.WriteAllText(Application.dataPath + LEVEL_SAVE_PATH + _level + LEVEL_FILE_EXT, _endless);
			Debug.Log("The level has been saved successfully");
		}
		else
		{
			Debug.LogError("[LevelGenerator] The input is wrong!");
		}
	}
	
	/// <summary>
	/// Refills the prefab list from all but the last entry of level.layers and then loads the level
	/// into the main endless world.
	/// </summary>
	public void Load ()
	{
		if(!string.IsNullOrEmpty(levelName))
		{
			LevelData level = GetLevelDataFromString(levelName);
			if(level != null)
			{
				Clear();
				layers.Clear();
				for (int i = 0; i < level.layers.Count-1; i++)
				{				
					layers.Add(levelLoader.Layers[level.layers[i]]);
				}
				
				levelLoader.LoadLevel(level, DesignData.Instance.Settings.mainEndlessWorld);
			}
		}
	}
	
	public void Refresh()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(LAYERS_TAG);
		foreach (var item in objs)
		{
			Debug.Log(item.name);
		}
	}
	
	/// <summary>
	/// DestroyImmediate also removes the objects when this is called outside play mode.
	/// </summary>
	public void Clear()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag(LAYERS_TAG);
		foreach (var item in objs)
		{
			DestroyImmediate(item);
		}
	}
	
	public string GetJsonStringForNormalLevel(string _name, List<int> _levels)
	{
		SimpleJSON.JSONObject jsonRootObject = new SimpleJSON.JSONObject();
		jsonRootObject.Add("Name", _name);
		jsonRootObject.Add("Endless", false);
		
		SimpleJSON.JSONArray layerArray = new SimpleJSON.JSONArray();
		foreach (int id in _levels)
		{
			layerArray.Add(id);
		}
		
		jsonRootObject.Add("Layers", layerArray);

		return jsonRootObject.ToString();
	}
	
	/// <summary>
	/// Keys are the chunk positions as strings, so the chunks [3],[5,6] become {"0":[3],"1":[5,6]}
	/// under "Layers".
	/// </summary>
	public string GetJsonStringForEndlessLevel(string _name, LayerStruct[] _levels)
	{
		SimpleJSON.JSONObject jsonRootObject = new SimpleJSON.JSONObject();
		jsonRootObject.Add("Name", _name);
		jsonRootObject.Add("Endless", true);
		SimpleJSON.JSONObject layersList = new SimpleJSON.JSONObject();
		for (int i = 0; i < _levels.Length; i++)
		{
			SimpleJSON.JSONArray layerArray = new SimpleJSON.JSONArray();
			foreach (int id in _levels[i].layers)
			{
				layerArray.Add(id);
			}
			layersList.Add(i.ToString(), layerArray);
		}
		
		jsonRootObject.Add("Layers", layersList);

		return jsonRootObject.ToString();
	}
	
	/// <summary>
	/// With _levelId -1 the whole level is read. Any other value selects only that chunk of an
	/// endless level and returns it as a flat layer list. Normal levels ignore _levelId and empty
	/// endlessList.
	/// </summary>
	public LevelData GetLevelDataFromString(string _level, int _levelId = -1)
	{
		TextAsset txt = null;
		try
		{
			// Resources.Load returns null for a missing file instead of throwing. txt.text then
			// fails in the next try, and the method returns null after the check below.
			txt = Resources.Load<TextAsset>(LEVEL_LOAD_PATH + _level);
		}
		catch 
		{
			Debug.LogError("The level " + _level + " couldn't be loaded");
			return null;
		}
		
		SimpleJSON.JSONObject levelJsonString = null;
		try
		{
			levelJsonString = SimpleJSON.JSONNode.Parse(txt.text) as SimpleJSON.JSONObject;
		}
		catch
		{
			Debug.LogError("The level is inexistent or the json is incorrect");
		}
		
		if(levelJsonString == null)
		{
			Debug.LogError("The level input is wrong!");
			return null;
		}
		
		if(!levelJsonString["Endless"].AsBool)
		{
			endlessList = new LayerStruct[0];
			
			List<int> listLay = new List<int>();
			for (int j = 0; j < levelJsonString["Layers"].Count; j++)
			{
				listLay.Add((int)levelJsonString["Layers"][j]);
			}
			layersInstantiated = listLay;
			return new LevelData(levelJsonString["Name"], listLay);
		}
		layersInstantiated.Clear();
		List<LayerStruct> list = new List<LayerStruct> ();
		if(_levelId != -1)
		{
			SimpleJSON.JSONArray lays = levelJsonString["Layers"][_levelId] as SimpleJSON.JSONArray;
			List<int> listLay = new List<int>();
			for (int i = 0; i < lays.Count; i++)
			{
				listLay.Add((int)lays[i]);
			}
			layersInstantiated = listLay;
			return new LevelData(levelJsonString["Name"], listLay);
		}
		
		
		
        SimpleJSON.JSONObject root = levelJsonString["Layers"].AsObject;
        // Each chunk becomes one LayerStruct, added in the order the object enumerates its keys.
        foreach (var chunk in root)
        {
			LayerStruct newChunk = new LayerStruct();
			newChunk.layers = new List<int>();
			for (int i = 0; i < chunk.Value.Count; i++)
			{
				newChunk.layers.Add(chunk.Value[i].AsInt);
			}
			list.Add(newChunk);
		}
				
        endlessList = list.ToArray();
		return new LevelData(levelJsonString["Name"], endlessList);
	}
}
