using System.Collections.Generic;
using UnityEngine;
using ExtendedPrimitives;

public class BallCoverObject : MonoBehaviour {

	
	List<DonutAnglesSettings> materialsPerAngle = new List<DonutAnglesSettings>();

	List<BallCoverTrack> ballCoverTrack = new List<BallCoverTrack>();

	public void Init( PillarCircle _donut )
	{
		GenerateMaterialsByAngles( _donut );
		transform.position = _donut.visualContainer.transform.position;

		// Step in degrees between balls. With 7 balls it is 51, so the ring spans 357 degrees.
		int angle = Mathf.FloorToInt(360/DesignData.Instance.Settings.ballsPerCircle);

		Vector3 largestPoint = _donut.visualContainer.transform.position;

		Quaternion rot = Quaternion.Euler(0, angle, 0);

		// tracks
		foreach( BallFillSetting setting in DesignData.Instance.Settings.ballsFillSettings)
		{
			ballCoverTrack.Add(new BallCoverTrack( new Vector3(setting.radius, setting.heightOffset, 0)  ));
		}


		List<BallCover> balls = new List<BallCover>();



		for( int i = 0; i < DesignData.Instance.Settings.ballsPerCircle; i++ )
		{
			// Ball angles are 0, angle, 2*angle... and are matched to donut sectors. An angle in
			// no sector gets no material and that ball is skipped.
			Material material = GetMaterialFromAngle(i*angle );

			if (material == null)
			{
				Debug.LogError("There is no material from angle " + i*angle);
			}
			else
			{
				// generate for each track the ball
				foreach( BallCoverTrack track in ballCoverTrack )
				{

					// antes de generar la bola, generamos un offset random para que no este estatico de un minimo a un maximo
					Vector3 lastPosition = Quaternion.Euler(0,
						Random.Range(-DesignData.Instance.Settings.ballPerCircleAngleOffset,
						DesignData.Instance.Settings.ballPerCircleAngleOffset), 0 ) * track.lastPosition;

					// Only the spawn point is jittered. The track advances from its unjittered
					// point by rot, so offsets never accumulate.
					BallCover b = GenerateBall(lastPosition + largestPoint);
					b.Init( material );

					balls.Add(b);

					// multiplico el ultimo punto por la rotacion para la siguiente bola
					track.lastPosition = rot*track.lastPosition;
				}
			}
		}

		AddExplosion(balls);
		// This object only spawns and launches the balls, then removes itself.
		Destroy(gameObject);
	}

	void GenerateMaterialsByAngles( PillarCircle _pilar )
	{
		Donut[] pillarDonuts = _pilar.GetComponentsInChildren<Donut>();

		foreach( Donut donut in pillarDonuts )
		{
			MeshRenderer mr = donut.GetComponent<MeshRenderer>();

			Material mat = null;

			if (mr != null)
			{
				mat = mr.sharedMaterial;
			}
			// la rotacion de los eje y del pivote normalmente es 0 a 360, lo que genera problemas para comparaciones, por eso le sumamos 360 y de aca, el angulo de inicializacion seria el 
			// pivote + 360 - angulo del donut.
			if (donut != null && mat != null)
			{
				// Yaw kept in [0,360). The sector starts donut.Angle degrees before the pivot,
				// wrapped: pivot 30 with Angle 90 gives 300 to 30.
				float pivotRotation = (donut.transform.eulerAngles.y + 360)%(360);
				materialsPerAngle.Add(new DonutAnglesSettings(
					(pivotRotation - donut.Angle + 360)%360,
					pivotRotation,
					mat ));

			}
		}
	}

	Material GetMaterialFromAngle( float _angle)
	{
		foreach (DonutAnglesSettings settings in materialsPerAngle)
		{
			// A sector whose start exceeds its end wraps past 0. For example, 300 to 30 matches
			// 300..360 and 0..30.
			if (settings.fromAngle > settings.toAngle)
			{
				if ((settings.fromAngle <= _angle && _angle <= 360) ||
					(_angle >= 0 && _angle < settings.toAngle))
				{
					return settings.material;
				}
			}
			else if (settings.fromAngle <= _angle && _angle < settings.toAngle)
			{
				return settings.material;
			}
		}

		// No sector covers this angle. Init logs an error and spawns nothing for it.
		return null;
	}

	void AddExplosion(List<BallCover> _balls)
	{
		foreach (BallCover b in _balls)
		{
			// The origin sits ballFillUpliftExplosion below the centre, so each impulse pushes
			// outward and upward.
			b.ExplodeBall(transform.position -(Vector3.up* DesignData.Instance.Settings.ballFillUpliftExplosion) );
		}
	}

	BallCover GenerateBall(Vector3 _position)
	{
		// Pooled ball. Only its position is set here; material and shrink timing come from Init.
		BallCover go = GameManager.Instance.ballCoverController.GetBall();

		go.transform.position = _position;

		return go;
	}
}

public struct DonutAnglesSettings
{
	public float fromAngle;
	public float toAngle;
	public Material material;

	public DonutAnglesSettings( float _fromAngle, float _toAngle, Material _mat )
	{
		fromAngle = _fromAngle;
		toAngle = _toAngle;
		material = _mat;
	}
}

public class BallCoverTrack
{
	public Vector3 lastPosition;

	public BallCoverTrack( Vector3 _lastPosition )
	{
		lastPosition = _lastPosition;
	}
}
