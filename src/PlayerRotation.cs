using UnityEngine;



/// <summary>
/// Yaws the player around world up and pitches around its own right axis from the right stick, and
/// yaws the radar camera by the same amount.
/// </summary>
public class PlayerRotation : MonoBehaviour
{
    public float rotationSpeed = 100f;
    public Canvas canvasToCheck;

    public GameObject cameraRadar;
 
    void Update()
    {
        if (!canvasToCheck.gameObject.activeSelf)
        {
            // Get rotation input from Input System
            Vector2 rotationInput = UnityEngine.InputSystem.Gamepad.current?.rightStick.ReadValue() ?? Vector2.zero; //not enabled in OCULUS

            // Call the function to rotate the player based on rotation input
            RotatePlayer(rotationInput);
        }
    }
        // Function to rotate the player based on input
    private void RotatePlayer(Vector2 rightStickInput)
    {
        // Get rotation input for camera and capsule
        float cameraRotation = rightStickInput.y * rotationSpeed * Time.deltaTime;
        // Horizontal stick yaws, vertical stick pitches; both scale by rotationSpeed degrees per
        // second.
        float capsuleRotation = rightStickInput.x * rotationSpeed * Time.deltaTime;

        // Rotate the capsule based on right stick input
        transform.Rotate(Vector3.up, capsuleRotation, Space.World);

        // Rotate the player around its local right axis
        transform.Rotate(Vector3.right, cameraRotation, Space.Self);
        // Only yaw is copied to the radar so it stays level while the player pitches.
        cameraRadar.transform.Rotate(Vector3.up, capsuleRotation, Space.World);
    }
}
