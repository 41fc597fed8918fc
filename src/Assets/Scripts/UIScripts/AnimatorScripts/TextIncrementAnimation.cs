/*
 * Animates a UI Text as an integer moving from a start to an end value over a set time, with an
 * AnimationCurve shaping the pace. Init stores the range and the callback and starts the run;
 * Update writes the floored interpolated value each frame and, once time is up, writes the exact
 * end value and fires the callback. Disabling the component stops the run without a callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextIncrementAnimation : MonoBehaviour
{
    [SerializeField]
    private Text textUI;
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

    public void Init(float _animationTime, int _startProgression, int _endProression, OnCompleteProgress _onCompleteProgress)
    {
        // Equal start and end is a no-op: the text and any running animation are left untouched.
        if(_startProgression == _endProression)
        {
            return;
        }
        animationTime = _animationTime;
        startProgression = _startProgression;
        endProgression = _endProression;
        totalProgression = endProgression - startProgression;

        textUI.text = _startProgression.ToString();

        endTime = Time.time + _animationTime;

        animationInProgress = true;

        onCompleteProgress = _onCompleteProgress;
    }

    void Update()
    {
        if (animationInProgress)
        {
            if (Time.time < endTime)
            {
                progression = 1 - ((endTime - Time.time) / animationTime);
                progression = (curveAnimator.Evaluate(progression) * totalProgression) + startProgression;
                // Floored, so e.g. 49.8 shows 49; the exact end value is written only in the else
                // branch.
                textUI.text = Mathf.FloorToInt(progression).ToString();
            }
            else
            {
                textUI.text = endProgression.ToString();
                SendOnCompleteProgress();
                animationInProgress = false;
            }
        }
    }

    private void SendOnCompleteProgress()
    {
        if (onCompleteProgress != null)
        {
            onCompleteProgress();
        }
        animationInProgress = false;
    }

    private void OnDisable()
    {
        animationInProgress = false;
    }
}
