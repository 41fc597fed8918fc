/*
 * Pools cover balls on a stack: GetBall pops and resets the last saved ball, or instantiates a new
 * one under this object when none is saved; SaveBall deactivates a ball and pushes it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pool of the balls that fill the donuts (ReferencesSettings.ballCover).
/// </summary>
public class BallCoverController : MonoBehaviour
{
    private Stack<BallCover> balls = new Stack<BallCover>();

    public BallCover GetBall()
    {
        if (balls.Count == 0)
        {
            return Instantiate(DesignData.Instance.ReferencesSettings.ballCover, transform);
        }

        BallCover _ball = balls.Pop();
        _ball.Reset();
        return _ball;
    }

    public void SaveBall(BallCover _ball)
    {
        _ball.gameObject.SetActive(false);
        balls.Push(_ball);
    }
}
