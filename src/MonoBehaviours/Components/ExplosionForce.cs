/*
 * On start, pushes each assigned Rigidbody directly away from this object with an impulse of
 * random strength between minForce and maxForce, scaled by the fixed time step.
 */
using UnityEngine;

public class ExplosionForce : MonoBehaviour
{
    public Rigidbody[] rbs;
    public float minForce = 150.0f;
    public float maxForce = 250.0f;

    void Start()
    {
        foreach (var item in rbs)
        {

            if(item != null )
            {
                Vector3 dir = (item.transform.position - transform.position).normalized;
                item.AddForce(dir * Random.Range(minForce, maxForce) * Time.fixedDeltaTime, ForceMode.Impulse);
            }
        }
     
    }
}
