/*
 * Counts frames between whole seconds of scaled game time and writes each finished second's count
 * into a UI Text as the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    [SerializeField]
    private Text countText;

    private int counter;

    private int timer;

    void Start()
    {
        counter = 0;
        timer = 1;
    }

    void Update()
    {
        counter++;

        if(timer <= Time.time)
        {
            countText.text = counter.ToString();
            timer++;
            counter = 0;
        }
    }
}
