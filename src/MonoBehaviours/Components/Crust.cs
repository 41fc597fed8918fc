/*
 * Wraps a Donut shape and its Rigidbody as one crust piece. InitCurst swaps child renderer
 * materials for the current environment skin's versions, holds the body kinematic, places it and
 * sets its height. DropCrust then hands the body to physics and destroys the object 1.5 seconds
 * later.
 */
using UnityEngine;
using ExtendedPrimitives;

public class Crust : MonoBehaviour
{
	[SerializeField] Donut donut;
	[SerializeField] Rigidbody crustRb;

	public int layersInside {get; private set;}
	//The height of the cylinder
	public float Height
	{
		get
		{
			return donut.Height;
		}
		set
		{
			donut.Height = value;
		}
	}
	public float InnerRadius
	{
		set
		{
			donut.InnerRadius = value;
		}
	}
	public float Radius
	{
		get
		{
			return donut.Radius;
		}
	}
	
	public void InitCurst(Vector3 startPos, float height, int layers)
	{		
		layersInside = layers;
		MeshRenderer[] mrs = GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer item in mrs)
		{
			// A null renderer ends setup early, which skips the kinematic flag, placement and
			// height below.
			if(item == null)
				return;
				
			Material skyMat = DesignData.Instance.Settings.environmentSkin.GetMaterial(item.sharedMaterial.name);
			if(skyMat != null)
				item.sharedMaterial = skyMat;
		}

		crustRb.isKinematic = true;
		if (DesignData.Instance.Settings.IsStageGame)
			gameObject.transform.localPosition = startPos;
		else
			gameObject.transform.position = startPos;
		donut.Height = height;
	}
	
	public void DropCrust()
	{
		crustRb.isKinematic = false;
		Invoke("AutoDestroy", 1.5f);
	}
	
	private void AutoDestroy()
	{
		Destroy(gameObject);
	}
}
