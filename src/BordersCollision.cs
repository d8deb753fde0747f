using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On entering a trigger tagged Bounds, shows a warning canvas for 6 seconds and turns back toward
/// the starting position.
/// </summary>
public class BordersCollision : MonoBehaviour
{
    private Vector3 initialPosition;
    public GameObject canvas;
    public float rotationSpeed;
    
    private Quaternion targetRotation;

    // Start is called before the first frame update
    void Start()
    {
        // Store the initial position of the boat
        initialPosition = transform.position;
    }

    // Check for collision with the object tagged as "Bounds"
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Bounds"))
        {   
            canvas.SetActive(true);
            StartCoroutine(RotateTowardsInitialPosition());
            Invoke("HideCanvas", 6f);

        }
    }

    private IEnumerator RotateTowardsInitialPosition()
    {   
        // Points from the current position back to the start.
        // If the object is at its start the vector is zero and LookRotation fails.
        Vector3 direction = (initialPosition - transform.position).normalized;
        Quaternion lookRotation = Quaternion.LookRotation(direction);
        
        // Slerp by a frame fraction slows as it closes in, so this 0.01-degree cutoff ends the
        // loop and the final line snaps the rest.
        while (Quaternion.Angle(transform.rotation, lookRotation) > 0.01f)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, rotationSpeed * Time.deltaTime);
            yield return null;
        }
        
        transform.rotation = lookRotation;
    }



    private void HideCanvas()
    {
        // Hide the canvas
        canvas.SetActive(false);
    }
}
