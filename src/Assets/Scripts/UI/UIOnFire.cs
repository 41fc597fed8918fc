/*
 * Base class for fever UIs. It stores the fever type and provides empty Init and StartInvincible
 * hooks for subclasses to override.
 */
using UnityEngine;

public class UIOnFire : MonoBehaviour
{
    public FeverTypes feverType { get; protected set; }

    public virtual void Init(FeverTypes feverType)
    {

    }

    public virtual void StartInvincible()
    {

    }
}
