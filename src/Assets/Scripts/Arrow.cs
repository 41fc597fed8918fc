/*
 * Drives one arrow from idle through a timed flight to its target, classifies what it passes and
 * reports results through ActionsController events. Awake and OnChangedSkin rebuild the skin
 * meshes and remap their materials from the environment skin. Shoot records the start and end
 * points and resets the per-shot flags; each physics step, FixedUpdate then raycasts ahead from
 * col and moves the rigidbody along the shoot curve. OnColliderHit sets flags that StopLerp reads
 * when the flight ends, to send fever scores and advance the circle, while an obstacle hit calls
 * ForceStop instead. SetCircleRef must run before Shoot, since Shoot, ForceStop and StopLerp use
 * circleRef.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Arrow : MonoBehaviour {

	/// <summary>
	/// Moved with MovePosition during flight and removed in StopLerp once the arrow lands.
	/// </summary>
	[SerializeField] Rigidbody rb;
	/// <summary>
	/// Origin and direction of the per-step collision raycast.
	/// </summary>
	[SerializeField] GameObject col;
	[SerializeField] GameObject finishHitArrowContainer;
	[SerializeField] GameObject normalArrowContainer;
	[SerializeField] GameObject brokeArrowContainer;
	[SerializeField] GameObject normalArrow;
	[SerializeField] GameObject brokeArrow;
	/// <summary>
	/// Filled by UpdateSkin with renderers from both the normal and broken models; material swaps
	/// look renderers up by name.
	/// </summary>
	[SerializeField] List <MeshRenderer> meshRenderers;
	[SerializeField] ParticleSystem particlesGO;
	[SerializeField] TrailRenderer trail;
	[SerializeField] ParticleSystem feverParticles;

	[Space (15)]
	public bool hideNormalArrowWhenHit;
	/// <summary>
	/// Copied from player invincibility in Shoot and set true mid-flight by a "Lightning" hit;
	/// while true, obstacles don't kill.
	/// </summary>
	public bool invincibleArrow { get; private set; }

	[SerializeField] ParticleSystem onHitParticles;
	[SerializeField] ParticleSystem onDieParticles;

	float shootStartTime;
	Vector3 startPos;
	Vector3 endPos;
	/// <summary>
	/// Not normalized: start (0,0,0) and end (0,0,10) give (0,0,10). ForceStop uses it as the jolt
	/// direction.
	/// </summary>
	public Vector3 ShootDir {
		get {
			return endPos - startPos;
		}
	}
	bool isLerping;
	PillarCircle circleRef;
	bool isFinish;
	bool firstHit;
	bool isPerfect;
	bool isPacePerfect;
	bool hitFallStage;
	/// <summary>
	/// Gates the raycast; set in Shoot and cleared by StopLerp, ForceStop or DisableCollider.
	/// </summary>
	bool checkCollision;
	bool particlesPlaying;
	/// <summary>
	/// RaycastAll keeps returning a collider while it stays within range, so this set makes each
	/// collider count once per shot; Shoot clears it.
	/// </summary>
	HashSet <Collider> hitColliders = new HashSet <Collider> ();

	/// <summary>
	/// Keyed by renderer name, so renderers that share a name keep only the last recorded material.
	/// </summary>
	Dictionary <string, Material> origMaterials = new Dictionary <string, Material> ();

	Color startColor;
	Color endColor;
	float startChangeColorTime;
	bool changingColor;
	AnimationCurve changeColorCurve = AnimationCurve.Linear (0, 0, 1, 1);

	[SerializeField] float debugRay;

    /// <summary>
    /// Objects are detected up to this far ahead of col, before the arrow body reaches them.
    /// </summary>
    public float rayCastDistance = 7.6f;

	/// <summary>
	/// Writes through .material, which gives each renderer its own material instance, so shared
	/// materials on other objects keep their color.
	/// </summary>
	public void ChangeColors (Color newCol) {
		for (int i = 0; i < meshRenderers.Count; i++) {
			meshRenderers[i].material.color = newCol;
		}
	}

	/// <summary>
	/// Keeps each end's RGB and replaces only its alpha.
	/// </summary>
	public void ChangeTrailAlpha (float alpha) {
		trail.startColor = new Color (trail.startColor.r, trail.startColor.g, trail.startColor.b, alpha);
		trail.endColor = new Color (trail.endColor.r, trail.endColor.g, trail.endColor.b, alpha);
	}

	/// <summary>
	/// Also starts the particles when the player is already invincible at assignment.
	/// </summary>
	public void SetCircleRef (PillarCircle circle) {
		circleRef = circle;
        if (GameManager.Instance.playerManager.isInvincible)
        {
            PlayParticles();
        }
	}

	void PlayParticles () {
		particlesGO.gameObject.SetActive (true);
		particlesGO.Play ();
		particlesPlaying = true;
	}

	void StopParticles () {
		particlesGO.gameObject.SetActive (false);
		particlesGO.Play ();
		particlesPlaying = false;
	}

	/// <summary>
	/// Stops hit detection only; the flight itself continues.
	/// </summary>
	public void DisableCollider () {
		checkCollision = false;
	}

	/// <summary>
	/// UpdateSkin must run before UpdateMeshRenderes, which reads the renderer list it fills. The
	/// pace-reset handler is only wanted before the shot; Shoot removes it.
	/// </summary>
	void Awake () {
		UpdateSkin ();
		isFinish = false;
		if (DesignData.Instance.Settings.HasPaceFever) {
			ActionsController.Instance.onResetArrowPace += OnResetPace;
		}
		UpdateMeshRenderes ();
        if(GameManager.Instance.playerManager.isInvincible)
        {
            ApplyFire();
        }
	}

	/// <summary>
	/// After the new meshes are built, reapplies the pace color for the current PaceFeverTarget.
	/// </summary>
	public void OnChangedSkin (PlayerSkin skin) {
		UpdateSkin (skin);
		UpdateMeshRenderes ();
		if (DesignData.Instance.Settings.HasPaceFever) {
			ChangeColors (DesignData.Instance.Settings.environmentSkin.GetColor (GameManager.Instance.playerManager.PaceFeverTarget));
		}
	}

	/// <summary>
	/// Skips entirely when a weaponPrefab is configured, keeping the serialized models. A null skin
	/// means the skin manager's current skin.
	/// </summary>
	void UpdateSkin (PlayerSkin skin = null) {
		if (DesignData.Instance.Settings.weaponPrefab != null) {
			return;
		}
		// The old models' local positions are saved so the new instances sit where they did.
		Vector3 normalArrowPos = normalArrow.transform.localPosition;
		Vector3 brokenArrowPos = brokeArrow.transform.localPosition;
		PlayerSkin currentSkin = skin == null ? GameManager.Instance.skinManager.currentSkin : skin;
		// Destroy is deferred to the end of the frame, but the fields are reassigned at once
		// below.
		Destroy (normalArrow);
		Destroy (brokeArrow);
		normalArrow = Instantiate (currentSkin.normalArrow, normalArrowContainer.transform);
		brokeArrow = Instantiate (currentSkin.brokenArrow, brokeArrowContainer.transform);
		normalArrow.transform.localPosition = normalArrowPos;
		brokeArrow.transform.localPosition = brokenArrowPos;
		meshRenderers.Clear ();
		// Passing true includes renderers on inactive children, such as the hidden broken model.
		meshRenderers.AddRange (normalArrow.GetComponentsInChildren <MeshRenderer> (true));
		meshRenderers.AddRange (brokeArrow.GetComponentsInChildren <MeshRenderer> (true));
	}

	/// <summary>
	/// For each material slot, looks up a replacement by the slot's material name; when one exists
	/// it writes the array back and records the renderer's first slot as its original. Example:
	/// slots [A,B] with only B matched become [A,B'] and origMaterials stores A.
	/// </summary>
	void UpdateMeshRenderes () {
		origMaterials.Clear ();
		foreach (MeshRenderer meshRenderer in meshRenderers) {
			Material[] mats = meshRenderer.sharedMaterials;
			for (int i = 0; i < mats.Length; i++) {
				Material correctMat = DesignData.Instance.Settings.environmentSkin.GetMaterial (mats[i].name);
				if (correctMat != null) {
					mats[i] = correctMat;
					meshRenderer.sharedMaterials = mats;
					origMaterials[meshRenderer.name] = meshRenderer.sharedMaterial;
				}
			}
		}
	}

	public void ApplyFire () {
		feverParticles.Play ();
	}

	/// <summary>
	/// Unlike ChangeOnFireMaterials(false), which only stops the particles, this also hides their
	/// object.
	/// </summary>
	public void StopFire () {
		feverParticles.Stop ();
		feverParticles.gameObject.SetActive (false);
	}

	/// <summary>
	/// Spawns an unparented clone of the normal model, paints all its renderers with the wave
	/// material and hands duration, size, alpha, curve and scale to a WaveEffect on it.
	/// </summary>
	public void ApplyWave () {
		GameObject arrowCopy = Instantiate (normalArrowContainer, normalArrowContainer.transform.position,
			normalArrowContainer.transform.rotation);
		var allRends = arrowCopy.GetComponentsInChildren <MeshRenderer> ();
		foreach (MeshRenderer rend in allRends) {
			rend.sharedMaterial = DesignData.Instance.Settings.arrowWaveMaterial;
		}
		var waveEffect = arrowCopy.AddComponent <WaveEffect> ();
		waveEffect.Init (DesignData.Instance.Settings.arrowWaveDuration, DesignData.Instance.Settings.arrowWaveSize,
			DesignData.Instance.Settings.arrowWaveInitialAlpha, DesignData.Instance.Settings.arrowWaveCurve,
			DesignData.Instance.Settings.waveScaleModifier);
	}

	/// <summary>
	/// true swaps each renderer to the on-fire material found by its name and leaves it unchanged
	/// when none is found; false stops the fever particles and restores from origMaterials.
	/// </summary>
	public void ChangeOnFireMaterials (bool setActive) {
		if (setActive) {
			foreach (MeshRenderer meshRenderer in meshRenderers) {
				Material onFireMat = DesignData.Instance.Settings.environmentSkin.GetOnFireMaterial (meshRenderer.name);
				if (onFireMat != null) {
					meshRenderer.sharedMaterial = onFireMat;
				}
			}
		} else {
			feverParticles.Stop ();
			foreach (MeshRenderer meshRenderer in meshRenderers) {
				// Renderers in the list may already be destroyed, for example by a skin rebuild.
				if (meshRenderer != null) {
					if (origMaterials.ContainsKey (meshRenderer.name)) {
						meshRenderer.sharedMaterial = origMaterials[meshRenderer.name];
					}
				}
			}
		}
	}

	/// <summary>
	/// The pace-reset handler is removed first, so a reset can't recolor an arrow in flight.
	/// </summary>
	public void Shoot (Vector3 endPosition) {
		if (DesignData.Instance.Settings.HasPaceFever) {
			ActionsController.Instance.onResetArrowPace -= OnResetPace;
		}
		checkCollision = true;
		isPerfect = false;
		hitFallStage = false;
		isPacePerfect = false;
		// Start time and both positions feed UpdateLerp.
		shootStartTime = Time.time;
		startPos = transform.position;
		endPos = endPosition;
		isLerping = true;
		firstHit = true;
		hitColliders.Clear ();
		invincibleArrow = GameManager.Instance.playerManager.isInvincible;
		if (DesignData.Instance.Settings.stopAnimOnShoot) {
			circleRef.StopAnim ();
		}
		// Type3 gives one vibration now and a second after the configured delay.
		if (DesignData.Instance.Settings.vibrationType == VirbrationTypes.Type3) {
			StartVibrate ();
			Invoke ("StartVibrate", DesignData.Instance.Settings.type3VirbationDelay);
		}
		ActionsController.Instance.SendOnShoot ();
	}

	/// <summary>
	/// Starts a fade from renderer 0's current color to the skin's color 0; Update advances it.
	/// </summary>
	void OnResetPace () {
		if (meshRenderers[0] != null) {
			startColor = meshRenderers[0].material.color;
			endColor = DesignData.Instance.Settings.environmentSkin.GetColor (0);
			startChangeColorTime = Time.time;
			changingColor = true;
		}
	}

	void UpdateChangeColor () {
		// With a switch time of 0.5s, 0.25s elapsed gives adjT 0.5, halfway; at adjT 1 or more the
		// exact end color is set and the fade ends.
		float deltaT = Time.time - startChangeColorTime;
		float adjT = deltaT / DesignData.Instance.Settings.environmentSkin.paceArrowColorSwitchTime;
		Color lerp = Color.Lerp (startColor, endColor, changeColorCurve.Evaluate (adjT));
		ChangeColors (lerp);
		if (adjT >= 1) {
			changingColor = false;
			ChangeColors (endColor);
		}
	}

	void StartVibrate () {
		GameManager.Instance.Vibrate ();
	}

	/// <summary>
	/// Ends the flight where the arrow is, without going through StopLerp, so no fever score or
	/// circle-change event is sent; the circle jolts along ShootDir and the broken model shows.
	/// </summary>
	public void ForceStop () {
		checkCollision = false;
		isLerping = false;
		circleRef.StartJolt (ShootDir);
		BreakArrow ();
		// StopAnim only runs here if Shoot did not already call it.
		if (!DesignData.Instance.Settings.stopAnimOnShoot) {
			circleRef.StopAnim ();
		}
	}

	void Update () {
		// The fade advances only while not invincible; elapsed time still counts, so it may jump
		// ahead when it resumes.
		if (DesignData.Instance.Settings.HasPaceFever && !GameManager.Instance.playerManager.isInvincible && changingColor) {
			UpdateChangeColor ();
		}
	}

	void FixedUpdate () {
		Debug.DrawRay(col.transform.position, Vector3.forward * debugRay, Color.blue);
        // Hits are checked from col's position before this step's move.
        if (checkCollision)
        {
            RaycastHit[] hits = Physics.RaycastAll(col.transform.position, col.transform.forward, rayCastDistance);
            for (int i = 0; i < hits.Length; i++)
            {
                OnColliderHit(hits[i].collider, hits[i].point);
            }
        }
        if (isLerping)
        {
            UpdateLerp();
        }
    }

	/// <summary>
	/// adjT = elapsed / arrowShootTime, mapped through the shoot curve: with a 0.2s shoot time,
	/// 0.1s in gives adjT 0.5 and the position at curve(0.5) of the way. The curve's value at adjT
	/// 1 or more decides the last position before StopLerp snaps to endPos.
	/// </summary>
	void UpdateLerp () {
		float deltaT = Time.time - shootStartTime;
		float adjT = deltaT / DesignData.Instance.Settings.arrowShootTime;
		Vector3 lerp = Vector3.Lerp (startPos, endPos, DesignData.Instance.Settings.arrowShootCurve.Evaluate (adjT));
		rb.MovePosition (lerp);
		if (adjT >= 1) {
			StopLerp ();
		}
	}

	void StopLerp () {
		// Hit detection is turned off first, so nothing more is counted after landing.
		checkCollision = false;
		isLerping = false;
		transform.position = endPos;
		if (onHitParticles != null) {
			Instantiate (onHitParticles, normalArrowContainer.transform.position, Quaternion.identity);
		}
		if (hideNormalArrowWhenHit) {
			normalArrowContainer.SetActive (false);
		}
		if (finishHitArrowContainer != null) {
			normalArrowContainer.gameObject.SetActive (false);
			finishHitArrowContainer.gameObject.SetActive (true);
		}
		// isPerfect outranks isPacePerfect, and the main fever is checked before the second, so at
		// most one SendPerfectScore is sent per shot.
		if (!GameManager.Instance.playerManager.isInvincible) {
			if (isPerfect) {
				Debug.Log ("Send Perfect Score");
				if (DesignData.Instance.Settings.mainFeverInfo.feverTrigger == FeverTypeTriggers.Perfect) {
					ActionsController.Instance.SendPerfectScore (DesignData.Instance.Settings.mainFeverInfo);
				} else if (DesignData.Instance.Settings.useTwoFevers && DesignData.Instance.Settings.secondFeverInfo.feverTrigger == FeverTypeTriggers.Perfect) {
					ActionsController.Instance.SendPerfectScore (DesignData.Instance.Settings.secondFeverInfo);
				}
			} else if (!isPerfect && isPacePerfect) {
				if (DesignData.Instance.Settings.mainFeverInfo.feverTrigger == FeverTypeTriggers.Pace) {
					ActionsController.Instance.SendPerfectScore (DesignData.Instance.Settings.mainFeverInfo);
				} else if (DesignData.Instance.Settings.useTwoFevers && DesignData.Instance.Settings.secondFeverInfo.feverTrigger == FeverTypeTriggers.Pace) {
					ActionsController.Instance.SendPerfectScore (DesignData.Instance.Settings.secondFeverInfo);
				}
			}
		} else // INVINCIBLE
		{
			// While invincible no score is sent; the only effect is a vibration when either fever
			// is Type2.
			if (DesignData.Instance.Settings.mainFeverInfo.feverType == FeverTypes.Type2 || (DesignData.Instance.Settings.useTwoFevers &&
					DesignData.Instance.Settings.secondFeverInfo.feverType == FeverTypes.Type2)) {
				GameManager.Instance.Vibrate ();
			}
		}
		// Removing the rigidbody leaves the arrow fixed where it landed; for multi-arrow circles
		// it is removed immediately rather than at frame end.
		if (rb != null){
            if(!circleRef.isMultiArrow)
            {
                Destroy(rb);
            }
            else
            {
                DestroyImmediate(rb);
            }
		}
        // A finish hit skips this check. When the circle has no arrows left, the crust change is
        // sent only if this shot hit a FallStage, then the fall animation starts.
        if (!isFinish)
        {
            if (circleRef.CheckIfEmptyArrows())
            {
                if (hitFallStage)
                {
                    ActionsController.Instance.SendOnChangeCrust();
                }
                circleRef.StartFallStageAnim();
            }
        }
		// Sent on every landing, finish included.
		ActionsController.Instance.SendOnChangeCircle ();
		hitFallStage = false;
	}

	void BreakArrow () {
		if (onDieParticles != null) {
			Instantiate (onDieParticles, normalArrowContainer.transform.position, Quaternion.identity);
		}
		normalArrowContainer.SetActive (false);
		if (brokeArrowContainer != null) {
			brokeArrowContainer.SetActive (true);
		}
	}

	public void UnbreakArrow () {
		normalArrowContainer.SetActive (true);
		if (brokeArrowContainer != null) {
			brokeArrowContainer.SetActive (false);
		}
	}

	/// <summary>
	/// Dispatches by tag; the collider is recorded at the end whether or not any tag matched, so it
	/// never fires twice in one shot.
	/// </summary>
	void OnColliderHit (Collider other, Vector3 hitPoint) {
		if (hitColliders.Contains (other)) {
			return;
		}
		if (other.CompareTag ("obstacle")) {
			// An obstacle kills only while alive and not invincible; an invincible arrow passes
			// through and keeps flying.
			if (PlayerController.playerState == PlayerState.ALIVE && !invincibleArrow) {
				DiePointHit (hitPoint);
				ForceStop ();
				if (DesignData.Instance.Settings.vibrationType == VirbrationTypes.Type2) {
					GameManager.Instance.VibrateMedium ();
				}
				// Stays -1 when GameManager is missing or the obstacle has no LayerPrefab parent.
				int layerIndex = -1;
				if (GameManager.Instance != null){
					GameManager.Instance.deathLayer = other.gameObject.GetComponentInParent <LayerPrefab> ();
					if (GameManager.Instance.deathLayer != null){
						layerIndex = GameManager.Instance.deathLayer.layerIndex;
					}
				}
				ActionsController.Instance.SendPlayerDeath (layerIndex);
			} else if (PlayerController.playerState == PlayerState.ALIVE) {
				if (!DesignData.Instance.Settings.stopAnimOnShoot) {
					circleRef.StopAnim ();
				}
			}
		} else if (other.CompareTag ("WeakPoint")) {
			if (!DesignData.Instance.Settings.stopAnimOnShoot) {
				circleRef.StopAnim ();
			}
			// Only the first weak point per shot counts; a pace-perfect is flagged once
			// PaceFeverTarget reaches normalPacePerfectMaxTargets.
			if (firstHit) {
				firstHit = false;
				if (DesignData.Instance.Settings.vibrationType == VirbrationTypes.Type2) {
					GameManager.Instance.Vibrate ();
				}
				ActionsController.Instance.SendOnHitRing ();
				bool paceTrigger = DesignData.Instance.Settings.mainFeverInfo.feverTrigger == FeverTypeTriggers.Pace
					|| (DesignData.Instance.Settings.useTwoFevers && DesignData.Instance.Settings.secondFeverInfo.feverTrigger == FeverTypeTriggers.Pace);
				if (paceTrigger && !GameManager.Instance.playerManager.isInvincible) {
					ActionsController.Instance.SendOnNormalPacePerfectHit ();
					if (GameManager.Instance.playerManager.PaceFeverTarget >= DesignData.Instance.Settings.normalPacePerfectMaxTargets) {
						isPacePerfect = true;
					}
				}
			}
		} else if (other.CompareTag ("interactable") || other.CompareTag ("Lightning")) {
			// Both tags require an IInteractableObject component on the collider.
			other.GetComponent <IInteractableObject> ().OnInteract ();
			if (!DesignData.Instance.Settings.stopAnimOnShoot) {
				circleRef.StopAnim ();
			}
			if (other.CompareTag ("Lightning")) {
				// The rest of this flight ignores obstacles.
				invincibleArrow = true;
			}
		} else if (other.CompareTag ("Finish")) {
			if (!DesignData.Instance.Settings.stopAnimOnShoot) {
				circleRef.StopAnim ();
			}
            // Marks the shot as a finish, so StopLerp skips the fall-stage check.
            isFinish = true;
            if (!DesignData.Instance.Settings.IsStageGame) {
                ActionsController.Instance.SendOnFinishLevel ();
            } else {
                ActionsController.Instance.SendOnFinishStage ();
            }
			// A finish reached while invincible ends the player's invincibility.
			if (invincibleArrow)
            {
                GameManager.Instance.playerManager.isInvincible = false;
                ActionsController.Instance.SendOnChangeInvincibiltiy(false);
			}
		} else if (other.CompareTag ("Perfect")) {
			// Read by StopLerp to send the Perfect fever score.
			isPerfect = true;
			if (!DesignData.Instance.Settings.stopAnimOnShoot) {
				circleRef.StopAnim ();
			}
			ActionsController.Instance.SendOnHitRing ();
		} else if (other.CompareTag ("SidePerfect")) {
			if (!DesignData.Instance.Settings.stopAnimOnShoot) {
				circleRef.StopAnim ();
			}
            // The side-perfect event is suppressed while invincible; the ring hit is still sent.
            if (!GameManager.Instance.playerManager.isInvincible)
            {
                ActionsController.Instance.SendOnHitSidePerfect();
            }
			ActionsController.Instance.SendOnHitRing ();
		} else if (other.CompareTag ("FallStage")) {
			ActionsController.Instance.SendOnHitRing ();
			// Read by StopLerp to decide whether to send the crust change.
			hitFallStage = true;
			if (DesignData.Instance.Settings.vibrationType == VirbrationTypes.Type2) {
				GameManager.Instance.Vibrate ();
			}
			if (!DesignData.Instance.Settings.stopAnimOnShoot) {
				circleRef.StopAnim ();
			}
		}
		hitColliders.Add (other);
	}

	void DiePointHit (Vector3 hitPoint) {
		if (DesignData.Instance.Settings.environmentSkin.hitRedParticles != null) {
			// Parented to the circle, so the red particles move with it.
			var particles = Instantiate (DesignData.Instance.Settings.environmentSkin.hitRedParticles, hitPoint, Quaternion.identity, circleRef.transform);
			particles.Play ();
		}
	}

	void OnDestroy () {
		// Cancels a pending second vibration. Removing a handler that was never added does nothing
		// in C#.
		CancelInvoke ();
		ActionsController.Instance.onResetArrowPace -= OnResetPace;
	}
}
