/*
 * Moves along its local up axis each physics step while simulate is set. Init sets the speed,
 * reversed for World1, so a speed of 2 moves World1 lava down 2 units per second.
 */
using UnityEngine;

public class Lava : MonoBehaviour {

    float speed;
    public bool simulate;

    public void Init(LavaSettings _settings, World _world)
    {
        speed = _settings.speed * (_world == World.World1 ? -1 : 1);
        transform.position = _settings.startPosition;
        simulate = false;
    }

    void FixedUpdate()
    {
        if (simulate)
        {
            transform.Translate(Vector3.up * speed * Time.fixedDeltaTime);
        }
        
    }

}
