using UnityEngine;

public class RotateGameObject : MonoBehaviour
{
    // Configure the rotation speed
    public float rot_speed_x, rot_speed_y, rot_speed_z;

    public bool local;


    void Start()
    {

    }

    void FixedUpdate()
    {
        if(local){
            // Local mode spins only about the object's own up axis and uses only rot_speed_x.
            transform.RotateAroundLocal(transform.up, Time.fixedDeltaTime * rot_speed_x);
        }
        else{
            // World mode uses all three speeds, scaled by the fixed timestep.
            transform.Rotate(Time.fixedDeltaTime * new Vector3(rot_speed_x, rot_speed_y, rot_speed_z), Space.World);
        }
    }
}
