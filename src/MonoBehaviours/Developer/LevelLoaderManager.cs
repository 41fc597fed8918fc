/*
 * Test harness for playing a level in the scene. It creates the player, then broadcasts the start
 * of the game on the first click that is not over UI. Its load methods clear the scene and load
 * either a named level or a two-chunk endless level built from one layer id. The cohort, resolved
 * lazily from cohortId, supplies the world.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelLoaderManager : MonoBehaviour
{
	[SerializeField] PlayerType playerMechanic;
	public LevelLoader levelLoader;
	public PlayerController playerManager;
	LevelInfo currentLevel;

	public LevelGenerator levelGenerator;

	[Header("Dev Parameters")]
	[HideInInspector] public string cohortId = string.Empty;
	CohortBase cohort;

	[Space(30)]
	[Header("Design Parameters")]
	public string levelName = string.Empty;
	public Vector3 layersSpacing;
	public int layerId;

	bool idleGame = true;

	/// <summary>
	/// Fetches again only when the cached cohort is null or has an empty name, so changing cohortId
	/// after a successful lookup keeps the old cohort.
	/// </summary>
	CohortBase Cohort
	{
		get
		{
			if (cohort == null || string.IsNullOrEmpty(cohort.cohortName))
			{
				cohort = DesignData.Instance.CohortSettings.GetCohort(cohortId); 
			}
			return cohort;
		}
	}


	private void Start()
	{
		idleGame = true;
		currentLevel = new LevelInfo(GameSettings.MAIN_MODLEVEL_SAVE_NAME, Cohort.mainEndlessWorld, playerMechanic, string.Empty, false, false, false, 0, null, new LavaSettings(false), 0, -1, -1, null, null, null);
		playerManager.CreatePlayer(playerMechanic);
	}

	void Update()
	{
		// idleGame lets only the first qualifying click start the game; ResetLevel arms it again.
		if(Input.GetMouseButtonDown(0) && idleGame)
		{
			// Check if mouse was clicked over a UI element
			if (EventSystem.current.IsPointerOverGameObject()) {
			   return;
			}
			
			idleGame = false;
			ActionsController.Instance.SendOnStartGame(currentLevel, false);
		}
		
	}

	public void ResetLevel()
	{
		currentLevel = new LevelInfo(GameSettings.MAIN_MODLEVEL_SAVE_NAME, Cohort.mainEndlessWorld, playerMechanic, string.Empty, false, false, false, 0, null, new LavaSettings(false), 0, -1, -1, null, null, null);
		playerManager.CreatePlayer(playerMechanic);
		idleGame = true;
	}

	public void LoadEndlessLevel()
	{
		levelGenerator.Clear();
		levelLoader.Clear();
		levelLoader.instantiateOffset = layersSpacing;
		levelGenerator.worldPosition = Cohort.mainEndlessWorld;
		// Both slots hold the same chunk, so the one layer id appears twice in a row. LayerStruct
		// is a struct, but both copies share the same list.
		LayerStruct[] chunks = new LayerStruct[2];
		LayerStruct chunk;
		chunk = new LayerStruct();
		chunk.layers = new List<int>() { layerId };
		chunks[0] = chunk;
		chunks[1] = chunk;
		// parentOfLayers is set only during the load, so the spawned layers go under this object;
		// it is then cleared for later loads.
		levelLoader.parentOfLayers = this.transform;
		levelLoader.LoadLevel(new LevelData("test", chunks), Cohort.mainEndlessWorld);
		
		levelLoader.parentOfLayers = null;
	}

	public void LoadLevel()
	{
		levelGenerator.Clear();
		levelLoader.Clear();
		levelLoader.instantiateOffset = layersSpacing;
		levelGenerator.worldPosition = Cohort.mainEndlessWorld;
		levelLoader.parentOfLayers = this.transform;
		
		levelGenerator.Generate(levelName);
		levelLoader.parentOfLayers = null;
	}
	
	public void Clear()
	{
		levelGenerator.Clear();
	}
}
