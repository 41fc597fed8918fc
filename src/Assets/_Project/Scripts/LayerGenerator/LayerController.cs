/*
 * Runs one layer of rings, each a PillarCircle, as the player goes through it. Awake adapts the
 * layer to settings and skin. InitLayerController subscribes to tap, circle-change, arrow-reset
 * and skin events and targets the first circle. Each circle-change event advances
 * currentCircleIndex, scores, and moves the target until the last circle is passed; then the
 * events are removed and a layer change is sent. StartDestroy ends the layer from outside, fever
 * helpers place arrows on the remaining circles, and the transparency helpers swap the material of
 * obstacle-tagged meshes.
 */
using UnityEngine;
using ExtendedPrimitives;
using System.Collections.Generic;

public class LayerController : MonoBehaviour {

    public float ringsDistance;
    public bool randomRot;
    [SerializeField] public List<MeshRenderer> otherMaterials;
    [SerializeField] public List<PillarCircle> layerCircles;
    /// <summary>
    /// The circle receiving taps and arrow resets; it stays null until InitLayerController or
    /// CreateFeverArrow picks one.
    /// </summary>
    PillarCircle currentCircle;
    /// <summary>
    /// Position of currentCircle in layerCircles; it reaches layerCircles.Count once the last
    /// circle is passed.
    /// </summary>
    int currentCircleIndex;
    [SerializeField] private LevelFinishInstantiator lvlFinishInstantiator;
    /// <summary>
    /// A single slot for the obstacle material to restore after transparency, shared by every
    /// obstacle-tagged renderer in the layer.
    /// </summary>
    Material dieMaterialOrig;

    public bool IsMultiLayer
    {
        get { return layerCircles.Count > 1; }
    }

    public bool CurrentCircleHasArrow
    {
        get { return currentCircle != null ? currentCircle.HasArrow : false; }
    }

    /// <summary>
    /// Searches all child Donuts, inactive ones included, on every read, and is true as soon as one
    /// is tagged FallStage.
    /// </summary>
    public bool IsFallStage {
        get {

            Donut[] crustDonuts = gameObject.GetComponentsInChildren<Donut> (true);

            for (int i = 0; i < crustDonuts.Length; i++) {
                if (crustDonuts [i].gameObject.CompareTag ("FallStage"))
                    return true;
            }

            return 	false;
        }
    }

    private void Awake()
    {
        // The height is added once per entry in layerCircles, so with three circles and 0.5 the
        // layer size grows by 1.5.
        if (DesignData.Instance.Settings.addedDonutHeight != 0)
        {
            LayerPrefab layerPrefab = GetComponent<LayerPrefab>();
            foreach (PillarCircle pillar in layerCircles)
            {
                layerPrefab.LayerSize += DesignData.Instance.Settings.addedDonutHeight;
            }
        }
        if (GameManager.Instance.IsLowEndDevice())
        {
            // Cuts mesh detail in proportion to each donut's arc: with 32 low-end segments, a
            // 90-degree donut gets 8 and a 100-degree donut gets ceil(8.89) = 9.
            Donut[] donuts = gameObject.GetComponentsInChildren<Donut>(true);
            for(int i = 0; i < donuts.Length; i ++)
            {
                donuts[i].RadiusSegments = Mathf.CeilToInt(DesignData.Instance.Settings.donutLowEndRadiusSegments * donuts[i].Angle / 360);
            }
        }
        // An angle is always drawn, but SetRotation applies it only when randomRot and the global
        // random-rotation setting are both on.
        float randVal = Random.Range(0f, 360f);
        SetRotation(randVal);
        foreach (MeshRenderer mesh in otherMaterials)
        {
            // sharedMaterials returns a copy of the array, so the edited array must be assigned
            // back; materials with no skin match stay as they are.
            Material[] mats = mesh.sharedMaterials;
            for (int i = 0; i < mats.Length; i++)
            {
                Material skin = DesignData.Instance.Settings.environmentSkin.GetMaterial(mats[i].name);
                if (skin != null)
                    mats[i] = skin;
            }
            mesh.sharedMaterials = mats;
        }
        SaveDieMatOrig();
    }

    public void ResetChildRotation()
    {
        // Does nothing unless randomRot is set; otherwise each circle resets its own child
        // rotation.
        if (!randomRot)
            return;
        foreach(PillarCircle circle in layerCircles)
        {
            circle.ResetChildRotation();
        }
    }

    public void SetRotation(float _rotation)
    {
        if (randomRot && DesignData.Instance.Settings.useRandomLayerRotation)
        {
            transform.rotation = Quaternion.Euler(0, _rotation, 0);
        }
    }

    void Start ()
	{
		// The crust score updater is spawned only for non-endless fall stages while coins on
		// crusts are off. It sits under the first circle and gets the level loader's crust count.
		bool isEndless = GameManager.Instance.levelController.currentLevel.isendless;

		//generate a score updater for each stage that doesn't use fall stack and generate score updaters is off
		//verific if stage is fall stage
		if (!isEndless && IsFallStage && !DesignData.Instance.Settings.generateCoinsOnCrust) {
            ScoreUpdater sc = Instantiate(DesignData.Instance.ReferencesSettings.crustScoreUpdater, layerCircles[0].transform);
            sc.gameObject.SetActive(true);
            sc.ApplySkin();
			sc.UpdateCrustScore (GameManager.Instance.levelLoader.CrustsCount, layerCircles [0].transform.position);
		}
	}

    public void InitLayerController()
    {
        // A layer without circles subscribes to nothing and never sends a target change.
        if (layerCircles.Count > 0)
        {
            ActionsController.Instance.onTap += OnTap;
            ActionsController.Instance.onChangeCircle += ChangeCircle;
            ActionsController.Instance.onResetArrowPosition += OnResetArrowPosition;
            ActionsController.Instance.onChangePlayerSkin += OnChangedSkin;
            // Keeps a circle already chosen, for example by CreateFeverArrow. Otherwise it starts
            // at index 0 and gives that circle an arrow if it has none.
            if (currentCircle == null)
            {
                currentCircleIndex = 0;
                currentCircle = layerCircles[currentCircleIndex];
                if (!currentCircle.HasArrow)
                    currentCircle.CreateArrow();
            }

            OnLayerInit();
            if (DesignData.Instance.Settings.useDonutWave)
                Instantiate(DesignData.Instance.ReferencesSettings.donutWave, currentCircle.transform.position - Vector3.up * 0.1f, Quaternion.identity, this.transform).Init(DesignData.Instance.Settings.donutWaveDuration, DesignData.Instance.Settings.donutWaveSize, DesignData.Instance.Settings.donutWaveInitialAlpha, DesignData.Instance.Settings.donutWaveCurve, new Vector3(1, 0, 1));
            ActionsController.Instance.SendOnChangeTarget(currentCircle.transform);
        }
    }

    /// <summary>
    /// Needs currentCircle to be set. For multi-circle layers, every circle from the current index
    /// on, the current one again included, stops animating and resets for the checkpoint.
    /// </summary>
    public void ResetLayerController()
    {
        currentCircle.ResetArrowPosition();
        currentCircle.ResetArrowVisual();
        currentCircle.ResetForCheckpoint();
        if (IsMultiLayer)
        {
            for(int i = currentCircleIndex; i < layerCircles.Count; i ++)
            {
                layerCircles[i].StopAnim();
                layerCircles[i].ResetForCheckpoint();
            }
        }

    }

    /// <summary>
    /// Places fever arrows on the circles from currentCircleIndex onward, capped by how many
    /// remain, and returns the running total. Example: with five circles, index 2, four requested
    /// and currentCreated 1, possibleArrows is 3, so circles 2 to 4 get typeFourFeverPosRot entries
    /// 1 to 3 and 4 is returned. That settings array needs at least currentCreated plus the placed
    /// count entries.
    /// </summary>
    public int CreateFeverMultiArrows(int arrowsToCreate, int currentCreated)
    {
        int newCreated = currentCreated;
        int possibleArrows = layerCircles.Count - currentCircleIndex;
        int toCreate = 0;

        if (arrowsToCreate > possibleArrows)
        {
            toCreate = possibleArrows;
        }
        else
            toCreate = arrowsToCreate;
        
        for (int i = currentCircleIndex; i < currentCircleIndex + toCreate; i ++)
        {
            if (!layerCircles[i].HasArrow)
                layerCircles[i].CreateArrow();
            layerCircles[i].OverridePosAndRot(DesignData.Instance.Settings.typeFourFeverPosRot[newCreated]);
            newCreated++;
        }
        
        return newCreated;
    }

    /// <summary>
    /// Moves the layer back to its first circle, gives it an arrow if needed, and overrides that
    /// arrow's position and rotation.
    /// </summary>
    public void CreateFeverArrow(TypeFourPosAndRot posAndRot)
    {
        currentCircleIndex = 0;
        currentCircle = layerCircles[currentCircleIndex];
        if (!CurrentCircleHasArrow)
            currentCircle.CreateArrow();
        currentCircle.OverridePosAndRot(posAndRot);    
    }

    /// <summary>
    /// Looks up a skin material for each obstacle-tagged renderer in turn. The field keeps the
    /// result for the last one found, which is null when the skin has no match.
    /// </summary>
    public void SaveDieMatOrig()
    {
        MeshRenderer[] meshes = this.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer mesh in meshes)
        {
            if (mesh.gameObject.CompareTag("obstacle"))
            {
                dieMaterialOrig = DesignData.Instance.Settings.environmentSkin.GetMaterial(mesh.sharedMaterial.name);
            }
        }
    }

    /// <summary>
    /// Going transparent stores each obstacle renderer's material in the one shared field, so
    /// turning transparency off gives every obstacle renderer the last material stored.
    /// </summary>
    public void ChangeMaterialTransparency(bool isTransparent)
    {
        MeshRenderer[] meshes = this.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer mesh in meshes)
        {
            if (mesh.gameObject.CompareTag("obstacle"))
            {
                if (isTransparent)
                {
                    dieMaterialOrig = mesh.sharedMaterial;
                    mesh.sharedMaterial = DesignData.Instance.Settings.environmentSkin.transparentDieMaterial;
                }


                else
                {
                    mesh.sharedMaterial = dieMaterialOrig;
                }
            }
        }
    }

    private void OnLayerInit()
    {
        foreach (PillarCircle pillar in layerCircles)
        {
            pillar.AddMesh();
        }
    }

    private void OnResetArrowPosition()
    {
    
            currentCircle.ResetArrowPosition();
    }

    /// <summary>
    /// A Finish-tagged circle also spawns the finish prefab at once and schedules the wave and
    /// confetti after their delays; Invoke finds those methods by the exact name strings.
    /// </summary>
    private void OnTap()
    {
        currentCircle.OnTap();
        //verific if the current circle is a finish one; if it is, then spawn the finish effects
        if (currentCircle.CompareTag("Finish")) {
            lvlFinishInstantiator.InstantiateLevelFinishPrefab (transform);
            Invoke ("InsantiateFinishWave", DesignData.Instance.Settings.finishWaveDelay);
            Invoke ("InstnaiteFinishConfetti", DesignData.Instance.Settings.finishConfettiDelay);
        }
    }

    private void OnChangedSkin(PlayerSkin skin)
    {
        currentCircle.OnChangedSkin(skin);
    }

    void InsantiateFinishWave(){

        Instantiate (DesignData.Instance.ReferencesSettings.finishWaveAnim, lvlFinishInstantiator.transform.position + Vector3.up * -0.001f, Quaternion.identity, transform).Init(DesignData.Instance.Settings.finishWaveDuration, DesignData.Instance.Settings.finishWaveSize, DesignData.Instance.Settings.finishWaveInitialAlpha, DesignData.Instance.Settings.finishWaveCurve);
    }

    void InstnaiteFinishConfetti(){
        Instantiate (DesignData.Instance.ReferencesSettings.finishConfetti, lvlFinishInstantiator.transform.position + DesignData.Instance.Settings.finishConfettiOffset, DesignData.Instance.ReferencesSettings.finishConfetti.transform.rotation, transform);
    }

    private void ChangeCircle()
    {
        // The index moves first, but currentCircle still points at the circle just passed, so the
        // score text appears there; passing the last circle ends the layer.
        currentCircleIndex++;
        GenerateVoodooScoringAnimation();
        if (currentCircleIndex == layerCircles.Count)
        {
            OnDeactivateController();
        }
        else
        {
            // Pushes the circle being left before currentCircle moves on.
            currentCircle.AddHitForce();
            currentCircle = layerCircles[currentCircleIndex];
            if (DesignData.Instance.Settings.useDonutWave)
                Instantiate(DesignData.Instance.ReferencesSettings.donutWave, currentCircle.transform.position - Vector3.up * 0.1f, Quaternion.identity, transform).Init(DesignData.Instance.Settings.donutWaveDuration, DesignData.Instance.Settings.donutWaveSize, DesignData.Instance.Settings.donutWaveInitialAlpha, DesignData.Instance.Settings.donutWaveCurve, new Vector3(1, 0, 1));
            if (!currentCircle.HasArrow)
                currentCircle.CreateArrow();
            ActionsController.Instance.SendPlayerCollectPoints(1);
            ActionsController.Instance.SendOLevelnProgressionIncreased(GameManager.Instance.userData.currentSession.currentProgression + 1);
            ActionsController.Instance.SendOnChangeTarget(currentCircle.transform);
        }
    }

    private void GenerateVoodooScoringAnimation()
    {
        // Runs outside modes, or in endless modes.
        if (!GameManager.Instance.levelController.currentLevel.isMode
            || (GameManager.Instance.levelController.currentLevel.isMode
                && GameManager.Instance.levelController.currentLevel.isendless))
        {
            if (GameManager.Instance.playerManager.isInvincible)
            {
                // Fever shots are counted before the multiplier is computed, so the current shot
                // is included.
                GameManager.Instance.userData.currentSession.currentFeverShots++;
            }

            if (DesignData.Instance.Settings.useVoodooScoring)
            {
                int multiplier = 1;
                if (DesignData.Instance.Settings.voodooScoringScoreMultiplyByLevel && !GameManager.Instance.levelController.currentLevel.isendless)
                {
                    int levelIndex = 0;
                    if (GameManager.Instance.levelController.currentLevel.isMode)
                    {
                        World _world = GameManager.Instance.levelController.currentLevel.world;
                        PlayerType _playerType = GameManager.Instance.levelController.currentLevel.playerType;
                        levelIndex = GameManager.Instance.userData.savedData.GetModUnlockedLevel(_playerType, _world);
                    }
                    else
                    {
                        levelIndex = GameManager.Instance.userData.savedData.CurrentEndlessLevelIndex;
                    }

                    // Capped by the setting: level 7 with a maximum of 5 gives 5, which becomes 15
                    // during fever after 3 shots. A level index of 0 shows +0.
                    multiplier = Mathf.Min(levelIndex, DesignData.Instance.Settings.voodooScoringMaxLevelMultiplier);
                }

                if (GameManager.Instance.playerManager.isInvincible)
                {
                    multiplier *= GameManager.Instance.userData.currentSession.currentFeverShots;
                }

                TextAnimation instTextAnim = Instantiate(DesignData.Instance.ReferencesSettings.textAnimationScore, currentCircle.transform.position, Quaternion.identity);
                instTextAnim.Init("+" + multiplier, true);
            }
        }
    }

    public void AddExplosionForce(Vector3 expPos)
    {
        for (int i = 0; i < layerCircles.Count; i ++)
        {
            layerCircles[i].AddExplosion(expPos);
        }
    }

    private void OnDeactivateController()
    {
        // Unsubscribes before announcing the change, so this layer stops reacting to input.
        RemoveEvents();
        ActionsController.Instance.SendOnChangeLayer();
    }

    private void RemoveEvents()
    {
        ActionsController.Instance.onTap -= OnTap;
        ActionsController.Instance.onChangeCircle -= ChangeCircle;
        ActionsController.Instance.onResetArrowPosition -= OnResetArrowPosition;
        ActionsController.Instance.onChangePlayerSkin -= OnChangedSkin;
    }

    private void OnDestroy()
    {
        // Unsubscribes here too, because a layer can be destroyed without passing its last circle.
        RemoveEvents();
    }

    /// <summary>
    /// Pushes the current circle and unsubscribes, then destroys the layer after 2.5 seconds unless
    /// that circle is tagged Finish or the fall stack is used.
    /// </summary>
    public void StartDestroy()
    {
        currentCircle.AddHitForce();
        RemoveEvents();
        if (!currentCircle.CompareTag("Finish") && !DesignData.Instance.Settings.useFallStack)
        {
            Invoke("DestroyController", 2.5f);
        }
    }

    private void DestroyController()
    {
        Destroy(this.gameObject);
    }


}
