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
            // Local mode spins only about the object's own up axis (local space, so Vector3.up) and
            // uses only rot_speed_x, which RotateAroundLocal takes in radians.
            transform.RotateAroundLocal(Vector3.up, Time.fixedDeltaTime * rot_speed_x);
        }
        else{
            // World mode uses all three speeds, scaled by the fixed timestep.
            transform.Rotate(Time.fixedDeltaTime * new Vector3(rot_speed_x, rot_speed_y, rot_speed_z), Space.World);
        }
    }
}
