/*
 * Controls one ring target: it reskins its meshes on Awake, gathers its children under a
 * VisualContainer, spawns and aims the arrow that sits on it, and turns its Rigidbody loose when
 * hit. A ring may need several arrows, and CheckIfEmptyArrows counts hits down and spawns the next
 * arrow until none remain. SetupVisualContent must run before AddMesh, ResetChildRotation or
 * anything reading visualContainer, AddMesh must run before AddHitForce, and CreateArrow must run
 * before any method that uses the arrow. Update runs the jolt tween and tracks the animated ring's
 * per-frame rotation change, which AddHitForce turns into torque.
 */
using System.Collections.Generic;
using UnityEngine;

public class PillarCircle : MonoBehaviour {

    public Animation circleAnim;
    /// <summary>
    /// Arrows still needed to clear this ring; more than 1 makes it a multi-arrow ring, and
    /// CheckIfEmptyArrows decrements it once per hit.
    /// </summary>
    [SerializeField]
    private int targetArrows;
    [SerializeField]
    private Animation multiArrowAnim;

    [HideInInspector]
    public float arrowPosOffset;
    [HideInInspector]
    public float arrowRot;
    [HideInInspector]
    public Transform visualContainer;
    public float defaultStartRotation;

    private Rigidbody rb;
    private Arrow arrow;
    private GameObject arrowContainer;
    private float joltStartTime;
    private Vector3 joltStartPos;
    private Vector3 joltEndPos;
    private bool joltLerp;
    private MeshRenderer[] meshRenderers;
    /// <summary>
    /// Every arrow spawned on this ring, so all their containers can be destroyed in
    /// StartFallStageAnim.
    /// </summary>
    private List<Arrow> arrowList = new List<Arrow>();
    private List<MeshCollider> colliders;
    [SerializeField]
    public List<GameObject> otherColliders;
    private ParticleSystem[] perfectFire;
    [HideInInspector]
    public bool isMultiArrow;

    private float previousRingRotation;
    private Vector3 lastRotation;
    /// <summary>
    /// Last nonzero change in circleAnim's local Euler angles between frames, e.g. a yaw going from
    /// 10 to 12 gives (0, 2, 0).
    /// </summary>
    private Vector3 differenceRotation = Vector3.zero;

    /// <summary>
    /// Local pose captured in Awake and restored by ResetForCheckpoint.
    /// </summary>
    private Vector3 origPos;
    private Vector3 origRot;

    /// <summary>
    /// World yaw of the first child, which after SetupVisualContent is the visual container.
    /// </summary>
    private float OuterRingRotation {
        get {
            return (this.transform.GetChild(0).rotation.eulerAngles.y);
        }
    }

    public bool HasArrow {
        get {
            return arrow != null;
        }
    }

    private void Awake () {
        // Captured before anything moves the ring, so checkpoints can restore it.
        origPos = this.transform.localPosition;
        origRot = this.transform.localRotation.eulerAngles;

        if (DesignData.Instance.Settings.useInnerNumber) {
            ScoreUpdater updater = Instantiate(DesignData.Instance.ReferencesSettings.innerScoreUpdater, this.transform, true);
            updater.gameObject.SetActive(true);
            updater.ApplySkin();
            updater.UpdateCrustScore(GameManager.Instance.levelLoader.CurrentRing, this.transform.position);

            GameObject nbFill = null;
            // Rings with extra colliders get the small inner fill, all others the big one.
            if (otherColliders.Count > 0)
                nbFill = Instantiate(DesignData.Instance.ReferencesSettings.smallInnerNbFill, this.transform);
            else
                nbFill = Instantiate(DesignData.Instance.ReferencesSettings.bigInnerNbFill, this.transform);

        }

        if (DesignData.Instance.Settings.addedDonutHeight != 0f) {
            ExtendedPrimitives.Donut[] donuts = this.GetComponentsInChildren<ExtendedPrimitives.Donut>(true);
            for (int i = 0; i < donuts.Length; i++) {
                donuts[i].Height += DesignData.Instance.Settings.addedDonutHeight;
            }
        }

        meshRenderers = this.GetComponentsInChildren<MeshRenderer>(true);
        foreach (MeshRenderer renderer in meshRenderers) {
            // sharedMaterials returns a copy of the array, so the swapped entries only take effect
            // once the array is assigned back below.
            Material[] mats = renderer.sharedMaterials;
            for (int i = 0; i < mats.Length; i++) {
                Material skinnedMat = DesignData.Instance.Settings.environmentSkin.GetMaterial(mats[i].name);
                if (skinnedMat != null) {
                    mats[i] = skinnedMat;
                }
            }
            renderer.sharedMaterials = mats;
        }
    }

    public void SetupVisualContent () {
        visualContainer = new GameObject("VisualContainer").transform;
        visualContainer.position = this.transform.position;

        Transform parent = this.transform;
        // The count is read up front and index 0 is moved on each pass, because reparenting
        // removes the child and shifts the rest down.
        int childCount = parent.childCount;
        for (int i = 0; i < childCount; i++) {
            parent.GetChild(0).SetParent(visualContainer, false);
        }

        // Parented with worldPositionStays false and then zeroed, so it sits exactly on the ring's
        // origin.
        visualContainer.SetParent(this.transform, false);
        visualContainer.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Zeroes the container and each of its direct children, so a new layer rotation starts from
    /// identity.
    /// </summary>
    public void ResetChildRotation () {
        visualContainer.localRotation = Quaternion.identity;
        int childCount = visualContainer.childCount;
        for (int i = 0; i < childCount; i++) {
            Transform child = visualContainer.GetChild(i);
            child.localRotation = Quaternion.identity;
        }
    }

    private void Start () {
        // Set here, so isMultiArrow only holds its real value after Start.
        isMultiArrow = targetArrows > 1;
        rb = this.GetComponent<Rigidbody>();
        rb.mass = DesignData.Instance.Settings.rbMass;
        rb.drag = DesignData.Instance.Settings.rbDrag;
        rb.angularDrag = DesignData.Instance.Settings.rbAngularDrag;
        // With chunk anims the ring animates from the start; otherwise StartAnim waits for
        // CreateArrow.
        if (DesignData.Instance.Settings.useChunkAnims) {
            StartAnim();
        }
    }

    public void AddMesh () {
        colliders = new List<MeshCollider>();

        // One MeshCollider per child of the visual container's first child, plus one per extra
        // collider object; AddHitForce relies on this list.
        for (int i = 0; i < visualContainer.GetChild(0).childCount; i++) {
            colliders.Add(visualContainer.GetChild(0).GetChild(i).gameObject.AddComponent<MeshCollider>());
        }
        for (int i = 0; i < otherColliders.Count; i++) {
            colliders.Add(otherColliders[i].gameObject.AddComponent<MeshCollider>());
        }
    }

    public void OnTap () {
        previousRingRotation = OuterRingRotation;
        // The aim point is the ring center pulled back along z by hitPositionOffset and raised by
        // half the added donut height, the same height the arrow sits at.
        arrow.Shoot(this.transform.position - Vector3.forward * DesignData.Instance.Settings.hitPositionOffset + Vector3.up * DesignData.Instance.Settings.addedDonutHeight / 2f);
    }

    public void OnChangedSkin (PlayerSkin skin) {
        arrow.OnChangedSkin(skin);
    }

    public void CreateArrow () {
        // A weapon prefab set in design data takes precedence over the default arrow prefab.
        if (DesignData.Instance.Settings.weaponPrefab != null) {
            arrowContainer = Instantiate(DesignData.Instance.Settings.weaponPrefab, this.gameObject.transform, false);
        } else {
            arrowContainer = Instantiate(DesignData.Instance.ReferencesSettings.arrowPrefab, this.gameObject.transform, false);
        }

        // The container is what gets rotated, and the Arrow found inside it is what gets offset.
        arrow = arrowContainer.GetComponentInChildren<Arrow>();

        if (DesignData.Instance.Settings.HasPaceFever) {
            Color c = DesignData.Instance.Settings.environmentSkin.GetColor(GameManager.Instance.playerManager.PaceFeverTarget);
            arrow.ChangeColors(c);

            if (DesignData.Instance.Settings.useHitSidePerfect) {
                // Trail alpha is the fever target as a fraction of the maximum, e.g. target 3 with
                // a maximum of 6 gives 0.5; which maximum applies depends on whether side perfects
                // are in use.
                float trailAlpha = (float)GameManager.Instance.playerManager.PaceFeverTarget / DesignData.Instance.Settings.sidePerfectMaxTargets;
                arrow.ChangeTrailAlpha(trailAlpha);
            }

            if (!DesignData.Instance.Settings.useHitSidePerfect) {
                float trailAlpha = (float)GameManager.Instance.playerManager.PaceFeverTarget / DesignData.Instance.Settings.normalPacePerfectMaxTargets;
                arrow.ChangeTrailAlpha(trailAlpha);
            }
        }

        if (GameManager.Instance.playerManager.isInvincible) {

            // The ring's world yaw is subtracted so that, for yaw-only rotations, the arrow's
            // world yaw is a random value between the alt fire min and max, however the ring is
            // turned.
            arrowContainer.transform.localRotation = Quaternion.Euler(new Vector3(0f, Random.Range(
              DesignData.Instance.Settings.altFireRangeMin - this.transform.rotation.eulerAngles.y,
              DesignData.Instance.Settings.altFireRangeMax - this.transform.rotation.eulerAngles.y), 0f));

            if (GameManager.Instance.userData.currentSession.currentFever.feverTrigger == FeverTypeTriggers.DeathStreak) {
                arrow.ChangeOnFireMaterials(true);
            } else if (GameManager.Instance.userData.currentSession.currentFever.feverTrigger == FeverTypeTriggers.Pace) {
                Color c = DesignData.Instance.Settings.environmentSkin.GetColor(GameManager.Instance.playerManager.PaceFeverTarget);
                arrow.ChangeColors(c);
            }

        } else {
            // The same cancellation applies: with arrowRotation 90 and a ring yaw of 30 the local
            // yaw is 60, giving a world yaw of 90.
            arrowContainer.transform.localRotation = Quaternion.Euler(new Vector3(0f, DesignData.Instance.Settings.arrowRotation - this.transform.rotation.eulerAngles.y, 0f));
        }
        // The arrow sits half the added donut height up and arrowPosOffset back along the
        // container's local z.
        arrow.gameObject.transform.localPosition = new Vector3(0f, DesignData.Instance.Settings.addedDonutHeight / 2f, -DesignData.Instance.Settings.arrowPosOffset);

        arrow.SetCircleRef(this);


        // Type3 fever arrows also get the wave and fire effects.
        if (GameManager.Instance.playerManager.isInvincible && GameManager.Instance.userData.currentSession.currentFever.feverType == FeverTypes.Type3) {
            Debug.LogError("Apply fire");
            arrow.ApplyWave();
            arrow.ApplyFire();
        }

        if (!DesignData.Instance.Settings.useChunkAnims) {
            StartAnim();
        }

        arrowList.Add(arrow);
    }

    public void ResetArrowPosition () {
        // Invincible arrows keep their pose and look; others get the default pose back, stop
        // burning and have their colors reset for the current fever trigger.
        if (!arrow.invincibleArrow) {
            arrowContainer.transform.localRotation = Quaternion.Euler(new Vector3(0f, DesignData.Instance.Settings.arrowRotation - this.transform.rotation.eulerAngles.y, 0f));
            arrow.gameObject.transform.localPosition = new Vector3(0f, DesignData.Instance.Settings.addedDonutHeight / 2f, -DesignData.Instance.Settings.arrowPosOffset);
            arrow.StopFire();
            if (GameManager.Instance.userData.currentSession.currentFever.feverTrigger == FeverTypeTriggers.DeathStreak) {
                arrow.ChangeOnFireMaterials(false);
                if (DesignData.Instance.Settings.HasPaceFever) {
                    // When a death-streak fever ends, the arrow returns to the base pace color at
                    // index 0.
                    Color c = DesignData.Instance.Settings.environmentSkin.GetColor(0);
                    arrow.ChangeColors(c);
                }
            } else if (GameManager.Instance.userData.currentSession.currentFever.feverTrigger == FeverTypeTriggers.Pace) {
                Color c = DesignData.Instance.Settings.environmentSkin.GetColor(GameManager.Instance.playerManager.PaceFeverTarget);
                arrow.ChangeColors(c);
            }
        }
    }

    public void OverridePosAndRot (TypeFourPosAndRot posRot) {
        // Gives the same pose as the default, with the rotation and offset taken from the given
        // value instead of design data.
        arrowContainer.transform.localRotation = Quaternion.Euler(new Vector3(0f, posRot.rotation - this.transform.rotation.eulerAngles.y, 0f));
        arrow.gameObject.transform.localPosition = new Vector3(0f, DesignData.Instance.Settings.addedDonutHeight / 2f, -posRot.positionOffset);
    }

    public void ResetArrowVisual () {
        arrow.UnbreakArrow();
    }

    public void AddHitForce () {
        if (DesignData.Instance.Settings.useTargetDonutWave) {
            WaveEffect waveObject = Instantiate(DesignData.Instance.ReferencesSettings.hitTargetWave,
                rb.transform.position - Vector3.up * 0.1f, Quaternion.identity);
            waveObject.Init(DesignData.Instance.Settings.targetWaveDuration, DesignData.Instance.Settings.targetWaveSize,
                DesignData.Instance.Settings.targetWaveInitialAlpha, DesignData.Instance.Settings.targetWaveCurve,
                new Vector3(1f, 0f, 1f));
        }

        // MeshColliders must be convex to collide on a non-kinematic Rigidbody, and turning off
        // isTrigger makes them solid.
        for (int i = 0; i < colliders.Count; i++) {
            colliders[i].isTrigger = false;
            colliders[i].convex = true;
        }

        // Only single-arrow rings outside the fall stack fly off: the ring becomes dynamic, gets
        // an impulse along the arrow's flight and a spin from its last rotation change, and
        // AddStackForce follows after stackPushTime seconds.
        if (!isMultiArrow && !DesignData.Instance.Settings.useFallStack) {
            arrow.DisableCollider();
            rb.isKinematic = false;
            rb.useGravity = true;
            rb.AddForce(arrow.ShootDir.normalized * DesignData.Instance.Settings.arrowHitForce, ForceMode.Impulse);
            rb.AddTorque(differenceRotation * DesignData.Instance.Settings.rotationPushMultiplier, ForceMode.Impulse);
            Invoke("AddStackForce", DesignData.Instance.Settings.stackPushTime);
        }

        if (DesignData.Instance.Settings.useFallStack) {
            // In the fall stack the arrow is reparented to the first animated piece, so it moves
            // with that animation.
            Animation anim = visualContainer.GetComponentInChildren<Animation>();
            arrowContainer.transform.SetParent(anim.gameObject.transform);
        }
    }

    public void AddExplosion (Vector3 expPos) {
        // Makes the ring dynamic and pushes it out from its own center with a radius of 2.
        rb.isKinematic = false;
        rb.useGravity = true;
        rb.AddExplosionForce(DesignData.Instance.Settings.exposionForce, this.transform.position, 2f);
    }

    public void ResetForCheckpoint () {
        // Restores the Awake pose and returns the body to a kinematic, gravity-free state before
        // restarting animations.
        transform.localPosition = origPos;
        transform.localRotation = Quaternion.Euler(origRot);

        rb.isKinematic = true;
        rb.useGravity = false;
        StartAnim();
    }

    public void StartAnim () {
        Animation[] anims = this.GetComponentsInChildren<Animation>();
        for (int i = 0; i < anims.Length; i++) {
            // Animations whose parent is tagged interactable are never started or stopped here.
            if (!anims[i].gameObject.transform.parent.CompareTag("interactable")) {
                if (anims[i].clip != null) {
                    anims[i].Play();
                }
            }
        }
    }

    public void StopAnim () {
        // Multi-arrow and fall-stack rings keep animating; OnDestroy also goes through this check.
        if (!isMultiArrow && !DesignData.Instance.Settings.useFallStack) {
            Animation[] anims = this.GetComponentsInChildren<Animation>();
            for (int i = 0; i < anims.Length; i++) {
                if (!anims[i].gameObject.transform.parent.CompareTag("interactable")) {
                    if (anims[i].clip != null) {
                        anims[i].Stop();
                    }
                }
            }
        }
    }

    public void StartJolt (Vector3 dir) {
        joltStartTime = Time.time;
        joltStartPos = this.transform.position;
        // Only the z part of the normalized direction counts, e.g. dir (3, 0, 4) gives 0.8, so a
        // joltOffset of 0.5 moves the ring 0.4 along z.
        joltEndPos = this.transform.position + new Vector3(0f, 0f, dir.normalized.z) * DesignData.Instance.Settings.joltOffset;
        joltLerp = true;
    }

    public void ChangeArrowOnFire (bool setActive) {
        arrow.ChangeOnFireMaterials(setActive);
    }

    private void Update () {
        if (joltLerp) {
            UpdateJolt();
        }
        if (circleAnim != null) {
            // Updated only when the rotation moves, so a still frame keeps the last change rather
            // than zero.
            if (lastRotation != circleAnim.transform.localRotation.eulerAngles) {
                differenceRotation = circleAnim.transform.localRotation.eulerAngles - lastRotation;
            }
            lastRotation = circleAnim.transform.localRotation.eulerAngles;
        }
    }

    private void UpdateJolt () {
        float timePassed = Time.time - joltStartTime;
        // Normalized time over joltTime, shaped by joltCurve; once it reaches 1 the ring snaps to
        // the end point and the tween stops.
        float lerp = timePassed / DesignData.Instance.Settings.joltTime;
        this.transform.position = Vector3.Lerp(joltStartPos, joltEndPos, DesignData.Instance.Settings.joltCurve.Evaluate(lerp));
        if (lerp >= 1f) {
            this.transform.position = joltEndPos;
            joltLerp = false;
        }
    }

    private void OnDestroy () {
        StopAnim();
    }

    /// <summary>
    /// Delayed forward push, invoked by name from AddHitForce.
    /// </summary>
    private void AddStackForce () {
        Debug.Log("Adding stack force");
        rb.AddForce(Vector3.forward * DesignData.Instance.Settings.stackPushForce);
    }

    public bool CheckIfEmptyArrows () {
        targetArrows--;
        if (isMultiArrow) {
            // A spent arrow in a multi-arrow ring is reparented to the first child, so it stays on
            // the ring while arrowContainer is reused for the next arrow.
            arrowContainer.transform.SetParent(this.gameObject.transform.GetChild(0));
        }
        // With targetArrows at 3, the first and second hits leave 2 and 1 and spawn new arrows;
        // the third leaves 0 and returns true.
        if (targetArrows <= 0) {
            return true;
        } else {
            CreateArrow();
            return false;
        }
    }

    public void StartFallStageAnim () {
        if (DesignData.Instance.Settings.fillDonutsWithBalls) {
            SetupBallCircles();
        }
        if (isMultiArrow) {
            UIManager.Instance.Flash(0.3f, Color.white);
            multiArrowAnim.Play("MultiArrowExplode");
            for (int i = 0; i < arrowList.Count; i++) {
                // Each arrow's parent is its container, so the whole spawned weapon is removed.
                Destroy(arrowList[i].gameObject.transform.parent.gameObject);
            }

            // Reading material gives each renderer its own instance, so switching it to
            // alpha-blended rendering in the transparent queue (3000) leaves other objects that
            // share the material unchanged.
            foreach (MeshRenderer renderer in meshRenderers) {
                renderer.material.SetFloat("_Mode", 2f);
                renderer.material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                renderer.material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                renderer.material.SetInt("_ZWrite", 0);
                renderer.material.DisableKeyword("_ALPHATEST_ON");
                renderer.material.EnableKeyword("_ALPHABLEND_ON");
                renderer.material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                renderer.material.renderQueue = 3000;
            }
        }
    }

    private void SetupBallCircles () {
        GameObject ballCover = new GameObject("BallCover");
        BallCoverObject bcObject = ballCover.AddComponent<BallCoverObject>();
        bcObject.Init(this);
        // The ball cover stands in for the ring's visuals, which are hidden.
        this.visualContainer.gameObject.SetActive(false);
    }
}
