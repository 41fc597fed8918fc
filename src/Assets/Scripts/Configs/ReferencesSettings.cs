/*
 * ScriptableObject asset that only stores references to prefabs, particle systems and components
 * such as score updaters, wave effects and the stage container; it has no logic of its own, and
 * every field holds whatever was assigned on the asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReferencesSettings : ScriptableObject
{
    public TextAnimation textAnimation;
    public TextAnimation textAnimationScore;
    public GameObject percentage50;
    public GameObject percentage75;
    public PercentageProgressObject percentageObject;
	public CollectableObject starObject;
	public CollectableObject heightStarObject;
	public GameObject arrowPrefab;
    public GameObject perfectInsideObjectPrefab;
    public GameObject insideFill;
    /// <summary>
    /// A list rather than one prefab, so the asset may hold any number of finish objects, including
    /// none.
    /// </summary>
    public List<GameObject> finishObjectPrefab;
    public ParticleSystem perfectFireParticlePrefab;
	public FinishWaveAnimation finishWaveAnim;
	public WaveEffect donutWave;
	public WaveEffect hitTargetWave;
	public GameObject finishConfetti;	
    public Crust crustPrefab;
    public GameObject lightingFloatingObj;
    public ScoreUpdater crustScoreUpdater;
    public ScoreUpdater innerScoreUpdater;
    public StageContainer stageContainer;
	public GameObject stagePlate;
    public ParticleSystem plateParticles;
    public BallCover ballCover;
    public GameObject bigInnerNbFill;
    public GameObject smallInnerNbFill;
}
