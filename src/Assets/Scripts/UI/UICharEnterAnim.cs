/*
 * Spins this object around its Z axis at speed degrees per second, and eases the left and right
 * parts toward local x = 50 and x = -50.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICharEnterAnim : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private GameObject left;
    [SerializeField]
    private GameObject right;
    [SerializeField]
    private Image leftImg;
    [SerializeField]
    private Image RightImg;

    private bool animStarted;

    void Start()
    {
        animStarted = true;
    }

    void Update()
    {
        transform.Rotate(0f, 0f, speed * Time.deltaTime, Space.Self);

        if (animStarted)
        {
            // Using Time.deltaTime as the Lerp factor moves each part a fraction of the remaining
            // distance every frame, so it slows near the target.
            left.transform.localPosition = Vector3.Lerp(left.transform.localPosition, new Vector3(50, 0), Time.deltaTime);
            right.transform.localPosition = Vector3.Lerp(right.transform.localPosition, new Vector3(-50, 0), Time.deltaTime);
        }
    }
}
