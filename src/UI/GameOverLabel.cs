/*
 * Base class for the labels on the game-over screen. When a background image is assigned, Update
 * makes it blink between the active and inactive colors every TimeToChange seconds. Animate plays
 * the immediate or the delayed appear animation. OnButton hides the label, and subclasses override
 * Activate, Init, IsAvailable and Reset to add behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverLabel : MonoBehaviour
{

    /// <summary>
    /// Public and set in the inspector; nothing in this class reads it.
    /// </summary>
    public int PriorityLevel;
    public Animation anim;

    [SerializeField]
    private Image uiImage;

    [SerializeField]
    private Image uiBackgroundImage;

    [SerializeField]
    private Text uiText;
    [SerializeField]
    private float TimeToChange = 0.7f;

    [SerializeField]
    private Color ActiveColor;
    [SerializeField]
    private Color InactiveColor;

    protected bool init = false;

    bool active = false;
    private float timer = 0;


    private void Update()
    {
        if (uiBackgroundImage != null)
        {
            // timer starts at 0, so the first frame applies a color at once; after that the color
            // swaps every TimeToChange seconds, 0.7 by default.
            if (timer <= Time.time)
            {
                AnimateButton(active);
                timer = Time.time + TimeToChange;
            }
        }
    }

    public virtual void AnimateButton(bool _active)
    {
        if (_active)
        {
            uiBackgroundImage.color = ActiveColor;
        }
        else
        {
            uiBackgroundImage.color = InactiveColor;
        }

        // Stores the opposite of the color just applied, so each timed call alternates colors and
        // the background blinks.
        active = !_active;
    }

    public void Animate(bool _instant)
    {
        if (anim != null)
        {
            if (_instant)
            {
                anim.Play("LabelAnimation");
            }
            else
            {
                anim.Play("LabelAnimationDelayed");
            }
        }
    }



    public virtual void Init()
    {

    }

    public virtual void Activate()
    {

    }

    public virtual void OnButton()
    {
        gameObject.SetActive(false);

    }

    public virtual bool IsAvailable()
    {
        // The base label reports itself unavailable unless a subclass overrides this.
        return false;
    }

    public virtual void Reset()
    {

    }
}
