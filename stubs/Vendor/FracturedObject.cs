// Stand-in for the Ultimate Fracturing vendor component (an object blown into chunks): plain, no chunks, no physics.
using UnityEngine;

public class FracturedObject : MonoBehaviour
{
    public void Explode(Vector3 _position, float _force)
    {
    }
}
