/*
 * Reacts to two global events. A shoot event restarts the assigned Animation, and an invincibility
 * event swaps the MeshRenderer's shared material between a fever material and the material it had
 * at Awake. Subscriptions are added in Awake and removed in OnDestroy. Before the switch to the
 * fever material, each of the two materials is replaced by the current settings skin's material of
 * the same name when one exists.
 */
using System;
using UnityEngine;

public class Canon : MonoBehaviour
{
    #region Unity Serializable Fields
    [SerializeField] private Animation anim;
    [SerializeField] private Material feverMaterial;
    #endregion

    #region Private Fields
    private MeshRenderer meshRenderer;
    private Material currentMaterial;
    #endregion

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        if(meshRenderer != null)
            currentMaterial = meshRenderer.sharedMaterial;

        RegisterActions();
    }

    private void Start()
    {
        
    }

    private void OnShoot()
    {
        if (anim != null)
        {
            // Calling Stop before Play makes a clip that is already running start again from the
            // beginning, so every shot replays the animation.
            anim.Stop();
            anim.Play();
        }
    }

    private void OnChangeInvincibility(bool _on)
    {
        if (meshRenderer != null)
        {
            if (_on)
            {                
                // Refreshing both materials before the swap means the fever look and the later
                // restore both use the skin's versions.
                SetupMaterials();
                meshRenderer.sharedMaterial = feverMaterial;
            }
            else
            {
                meshRenderer.sharedMaterial = currentMaterial;
            }
        }
    }

    #region Actions
    private void RegisterActions()
    {
        ActionsController.Instance.onShoot += OnShoot;
        ActionsController.Instance.onChangeInvincibility += OnChangeInvincibility;
    }

    private void UnregisterActions()
    {
        ActionsController.Instance.onShoot -= OnShoot;
        ActionsController.Instance.onChangeInvincibility -= OnChangeInvincibility;
    }


    private void OnDestroy()
    {
        UnregisterActions();
    }
    #endregion

    private void SetupMaterials()
    {
        // if there is material define
        if (feverMaterial != null)
        {
            // The lookup is by name in the settings' environment skin; a null result leaves the
            // material as it was.
            Material mat = DesignData.Instance.Settings.environmentSkin.GetMaterial(feverMaterial.name);
            if (mat != null)
            {
                feverMaterial = mat;
            }
        }

        // if there is material define
        if (currentMaterial != null)
        {
            Material mat = DesignData.Instance.Settings.environmentSkin.GetMaterial(currentMaterial.name);
            if (mat != null)
            {
                currentMaterial = mat;
            }
        }
    } 
}
