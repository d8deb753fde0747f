/*
 * Sets a light's color from the animation and from what lies ahead of the object. It turns green
 * at intensity 30 once the layer-0 state has run past its full length. It turns green at intensity
 * 20 while a ray or a collision finds a Shark-tagged collider, and yellow otherwise.
 */
using UnityEngine;

public class TrackGreen : MonoBehaviour
{
    public float raycastDistance = 20f; // Set an appropriate raycast distance
    public Light lightComponent; // Reference to the light component
    public float deviationDegrees=-12.5f; // Degrees of deviation

    private Animator animator;
    private bool isInCollision=false;

    void Start()
    {
        animator = gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        // normalizedTime above 1 means the current state has played more than one full length;
        // during a transition the ray check is used instead.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !animator.IsInTransition(0))
        {
            lightComponent.color = Color.green;
            lightComponent.intensity = 30;
        }
        else
        {
            Vector3 rayDirection = -transform.right;
            // The ray starts along local -X and is turned deviationDegrees about world Y, then
            // cast up to raycastDistance.
            Vector3 deviatedDirection = Quaternion.Euler(0, deviationDegrees, 0) * rayDirection;
            var ray = new Ray(transform.position, deviatedDirection);
            if (Physics.Raycast(ray, out var hit, raycastDistance) && hit.collider.CompareTag("Shark"))
            {
                lightComponent.color = Color.green;
                lightComponent.intensity = 20;
            }
            else
            {
                // While a shark is touching, the green color set in OnCollisionEnter is kept; the
                // yellow branch never changes intensity.
                if(!isInCollision)//only if it is not touching
                {
                    lightComponent.color = Color.yellow;
                }
                    
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Shark"))
        {
            isInCollision = true;
            lightComponent.color = Color.green;
            lightComponent.intensity = 20; // Set intensity to 20 for visibility
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Only a shark leaving clears the flag.
        if (collision.gameObject.CompareTag("Shark"))
            isInCollision = false;
    }
}
