/*
 * An empty component: its constructor, Start and Update do nothing.
 */
using UnityEngine;
using ExtendedPrimitives;
public class OrbitCoin : MonoBehaviour {

    public  OrbitCoin()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
