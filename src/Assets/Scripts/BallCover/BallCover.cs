/*
 * A ball that keeps its configured fill size until a delay after Init has passed. It then scales
 * linearly to zero over the shrink time and hands itself back to the ball cover controller.
 */
using UnityEngine;
using ExtendedPrimitives;


public class BallCover : MonoBehaviour {

	// ------------------------------------------------
	// 		INTERNAL
	// ------------------------------------------------


	[SerializeField]
	MeshRenderer meshRenderer;

	[SerializeField]
	Rigidbody rigidBody;

	float delayOffset;
	float shrinkTimer;

	Vector3 initialSize;

	private void Awake()
	{
		initialSize = Vector3.one*DesignData.Instance.Settings.ballFillSize;
		transform.localScale = initialSize;
	}

	public void Init( Material _mat )
	{
		meshRenderer.sharedMaterial = _mat;
		// delayOffset is an absolute time: with a 0.5 s delay and Init at time 10, shrinking
		// starts after time 10.5.
		delayOffset = Time.time + DesignData.Instance.Settings.ballFillShrinkDelay;
		shrinkTimer = 0;
		transform.localScale = initialSize;
	}

	/// <summary>
	/// Only Init restarts the shrink state; Reset leaves shrinkTimer and delayOffset as they were.
	/// </summary>
	public void Reset()
	{
		rigidBody.velocity = Vector3.zero;
		transform.localScale = initialSize;
		gameObject.SetActive(true);
	}

	public void ExplodeBall( Vector3 _from )
	{
		// The offset from _from is not normalized, so the impulse grows with distance as well as
		// with the random force taken from the configured range.
		rigidBody.AddForce( (transform.position - _from)*Random.Range(
			DesignData.Instance.Settings.ballFillExplosionMinForce,
			DesignData.Instance.Settings.ballFillExplosionMaxForce ), ForceMode.Impulse );
	}

	void Update () {

		if (Time.time > delayOffset)
		{
			if (shrinkTimer < 1)
			{
				// This is normalized progress: with a shrink time of 2 s, shrinkTimer reaches 1
				// after about 2 seconds of frames.
				shrinkTimer += Time.deltaTime / DesignData.Instance.Settings.ballFillShrinkTime;
				transform.localScale = Vector3.one * Mathf.Lerp(initialSize.x, 0f, shrinkTimer);
			}
			else
			{
				GameManager.Instance.ballCoverController.SaveBall(this);
			}
		}
		
	}
}
