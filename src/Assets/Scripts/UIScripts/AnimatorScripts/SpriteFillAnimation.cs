/*
 * Animates an Image's fill amount from a start to an end value over a set time, shaping the motion
 * with an AnimationCurve sampled each frame. Init stores the range and callbacks and starts the
 * run, and Update drives it until time runs out or the fill reaches 1. One callback reports a full
 * fill and another the end of the animation; reaching full early stops the run through
 * SendOnCompleteProgress.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteFillAnimation : MonoBehaviour
{
    [SerializeField]
    private Image fillTexture;
    [SerializeField]
    private AnimationCurve curveAnimator;

    private float animationTime;
    private float startProgression;
    private float endProgression;
    private float totalProgression;
    private float endTime;

    private bool animationInProgress;

    private float progression;

    public delegate void OnCompleteProgress();
    public OnCompleteProgress onCompleteProgress;
    public OnCompleteProgress onAnimationFinish;

    public void Init(float _animationTime, float _startProgression, float _endProression, OnCompleteProgress _onCompleteProgress = null, OnCompleteProgress _onAnimationFinish = null)
    {
        // An already full start does nothing: the fill, callbacks and any running animation are
        // left as they were.
        if (_startProgression >= 1f)
        {
            return;
        }
        animationTime = _animationTime;
        startProgression = _startProgression;
        endProgression = _endProression;
        totalProgression = endProgression - startProgression;

        fillTexture.fillAmount = _startProgression;

        endTime = Time.time + _animationTime;

        animationInProgress = true;

        onCompleteProgress = _onCompleteProgress;
        onAnimationFinish = _onAnimationFinish;
    }

    void Update()
    {
        if (animationInProgress)
        {
            if (Time.time < endTime)
            {
                // Elapsed fraction of the run, e.g. 2 s run with 0.5 s left gives 0.75; the curve
                // maps it and the result is scaled into the start-to-end range.
                progression = 1 - ((endTime - Time.time) / animationTime);
                progression = (curveAnimator.Evaluate(progression) * totalProgression) + startProgression;
                fillTexture.fillAmount = progression;

                // A full fill mid-run fires both callbacks, and SendOnCompleteProgress clears
                // animationInProgress, so the else branch does not run afterwards.
                if (progression >= 1f)
                {
                    SendOnCompleteProgress();
                    SendOnAnimationFinish();
                }
            }
            else
            {
                // Time is up: the fill is set to the exact end value whatever the curve produced
                // on the last frame.
                fillTexture.fillAmount = endProgression;

                if(endProgression >= 1f)
                {
                    SendOnCompleteProgress();
                }

                SendOnAnimationFinish();

                animationInProgress = false;
            }
        }
    }

    public void Reset()
    {
        progression = 0;
        animationInProgress = false;
    }

    private void SendOnCompleteProgress()
    {
        if (onCompleteProgress != null)
        {
            onCompleteProgress();
        }
        animationInProgress = false;
    }

    private void SendOnAnimationFinish()
    {
        if (onAnimationFinish != null)
        {
            onAnimationFinish();
        }
    }
}
