/*
 * Counts a UI Text up from one score to another, one integer per coroutine step, with the step
 * delay growing from 0.03 s toward 0.05 s as it nears the target; a new call stops the running
 * count, and a target not above the start does nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreAnimation : MonoBehaviour
{
    [SerializeField]
    private Text scoreText;

    private float minDelay = 0.03f;
    private float timeDelay = 0.05f;
    private float timeDist;

    private Coroutine increaseCoroutine;

    private void Awake()
    {
        timeDist = timeDelay - minDelay;
    }

    public void IncreaseScore(int _from, int _to)
    {
        if (_from < _to)
        {
            if (increaseCoroutine != null)
            {
                StopCoroutine(increaseCoroutine);
            }
            increaseCoroutine = StartCoroutine(StartIncreaseAnimation(_from, _to));
        }
    }

    IEnumerator StartIncreaseAnimation(int _from, int _to)
    {
        float currentTime = minDelay;
        float difference = _to - _from;

        for (int i = _from; i <= _to; i++)
        {
            // Delay rises linearly with progress, e.g. from 10 to 20, at 15: 0.05 - 5/10 * 0.02 =
            // 0.04 s; difference is a float, so the division keeps the fraction.
            currentTime = timeDelay - (_to - i) / difference * timeDist;

            scoreText.text = i.ToString();

            yield return new WaitForSeconds(currentTime);
        }
    }
}
