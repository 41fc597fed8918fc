/*
 * Base class for popups. It holds the OK and cancel callbacks and registers itself as UIManager's
 * current popup on Open. On Close it clears that reference and plays "CloseAnim", deactivating the
 * object only after the animation stops, or at once when no Animation is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuPopup : MonoBehaviour
{
    [SerializeField]
    protected Animation anim;

    public delegate void OnCancel();
    public delegate void OnOk();

    protected OnCancel onCancelDelegate;
    protected OnOk onOk;

    /// <summary>
    /// Subclasses call ClearDelegates before this, so callbacks from an earlier opening cannot
    /// fire.
    /// </summary>
    protected void SetButtons(OnCancel _onCancel, OnOk _onOk)
    {
        onCancelDelegate = _onCancel;
        onOk = _onOk;
    }

    protected void ClearDelegates()
    {
        onOk = null;
        onCancelDelegate = null;
    }

    /// <summary>
    /// Opens the popup.
    /// </summary>
    public virtual void Open()
    {
        UIManager.Instance.currentPopup = this;
        this.gameObject.SetActive(true);

        if (anim != null )
            anim.Play("OpenAnim");

    }

    /// <summary>
    /// Closes the popup.
    /// </summary>
    public void Close()
    {
        UIManager.Instance.currentPopup = null;
        if (anim != null)
        {
            anim.CrossFade("CloseAnim");
            // The coroutine runs on this object, so Close with an Animation needs the object to
            // still be active.
            StartCoroutine(CloseAnimEnumerator());

        }
        else
            gameObject.SetActive(false);
    }

    protected void SetButtons(OnOk _onOk)
    {
        onOk = _onOk;
    }

    public void OnOkBtn()
    {
        if (onOk != null) onOk();
        Close();
    }

    public void OnCancelBtn()
    {
        // Unlike OnOkBtn, this does not close the popup.
        if (onCancelDelegate != null) onCancelDelegate();
    }

    IEnumerator CloseAnimEnumerator()
    {
        while (anim.isPlaying)
            yield return new WaitForEndOfFrame();

        gameObject.SetActive(false);
    }


}
