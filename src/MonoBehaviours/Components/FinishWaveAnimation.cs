/*
 * Grows a Donut ring outward while fading its material, then destroys the object. Awake applies
 * the environment skin material and starts the animation. Init must supply the duration, size,
 * alpha and curve before the first Update reads them.
 */
using UnityEngine;
using ExtendedPrimitives;

public class FinishWaveAnimation : MonoBehaviour
{
    [SerializeField] Donut donut;

    float timer = 0;
    bool inAnimation;
    float initialSize;
    MeshRenderer mr;
    
    float duration;
    float initalAlpha;
    float waveSize;
    AnimationCurve curve;
    
    public void Init(float _duration, float _size, float _initialAlpha, AnimationCurve _curve)
    {
	    duration = _duration;
	    waveSize = _size;
	    initalAlpha = _initialAlpha;
	    curve = _curve;
    }
    
    private void Awake()
    {
	    mr = donut.GetComponent<MeshRenderer>();
	    Material skyMat = DesignData.Instance.Settings.environmentSkin.GetMaterial(mr.sharedMaterial.name);
	    if(skyMat != null)
		    mr.material = skyMat;
	    
	    StartAnimation();
    }
    
    public void StartAnimation()
    {
	    inAnimation = true;
	    initialSize = donut.Radius;
	    gameObject.SetActive(true);
    }
    
    private void Update()
    {
	    if(inAnimation)
	    {
		    // The timer advances by deltaTime/duration, so with a duration of 2 it reaches 1 after
		    // about two seconds. Over that time the radius eases through the curve to
		    // initialSize+waveSize, and alpha falls linearly from initalAlpha to 0.
		    if(timer < 1)
		    {
			    donut.Radius = Mathf.Lerp(initialSize, initialSize + waveSize, curve.Evaluate(timer));
			    donut.Apply();
			    mr.material.color = new Color(mr.material.color.r, mr.material.color.g, mr.material.color.b, Mathf.Lerp(initalAlpha, 0, timer));
			    timer += Time.deltaTime / duration;
		    }
		    else
		    {
			    Destroy(gameObject);
		    }
	    }
    }
}
