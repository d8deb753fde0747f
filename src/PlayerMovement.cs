/*
 * Moves the object in its local horizontal plane from the current gamepad's left stick, but only
 * while both watched canvases are inactive.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{    
    public Canvas canvasToCheck;
    public float speed = 5f;
    public Canvas congrats;
    private Vector3 startposition;
    private Quaternion startrotation;
    
    void Start()
    {
        startposition = transform.position;
        startrotation = transform.rotation;
    }

    void Update()
    {
        if (!canvasToCheck.gameObject.activeSelf && !congrats.gameObject.activeSelf)
        {
            Vector2 movementInput = UnityEngine.InputSystem.Gamepad.current?.leftStick.ReadValue() ?? Vector2.zero; //not enabled in OCULUS
            // Negating reverses both axes, so pushing the stick forward moves along local -Z.
            movementInput = -1 * movementInput;

            Vector3 movement = new Vector3(movementInput.x, 0, movementInput.y);

            // Normalizing keeps the distance per second at speed for any non-zero tilt.
            transform.Translate(movement.normalized * speed * Time.deltaTime, Space.Self);

        }
    }
}
