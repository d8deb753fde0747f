using UnityEngine;

/// <summary>
/// Wanders toward random points on the XZ rectangle spanned by four scene objects named Plane to
/// Plane (3), keeping its starting height.
/// </summary>
public class AnimalsMovement : MonoBehaviour
{
    public float moveSpeed = 5f;
    private GameObject[] boundingPlanes;
    public float rotationInput, rotationSpeed;
    public bool isBoat = false;
    private Vector3 minBounds, maxBounds;
    private Quaternion targetRotation;
    private Vector3 targetPosition;
    
    void Start()
    {
        // Find and store references to the bounding planes
        boundingPlanes = new GameObject[] { GameObject.Find("Plane"), GameObject.Find("Plane (1)"), GameObject.Find("Plane (2)"), GameObject.Find("Plane (3)") };

        // Determine the bounds of the bounding planes
        CalculateBounds();

        // Move to a random point within the bounds
        MoveToRandomPoint();
    }

     void Update()
    {   
        // Check if the shark has reached the target position
        if (Vector3.Distance(transform.position, targetPosition) < 0.1f)
        {   
            
            // A new target is picked within 0.1 units, so moveSpeed must be small enough per frame
            // not to overshoot by much; MoveTowards itself stops at the target.
            MoveToRandomPoint();
           
        }
        
        // Move the boat towards the target position
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
        
        // Skipped when already at the target, since LookRotation of a zero vector is undefined.
        if ((targetPosition - transform.position).normalized != Vector3.zero)
        {
            
            // Calculate the target rotation
            Quaternion lookRotation = Quaternion.LookRotation(targetPosition - transform.position);
            // rotationInput adds a fixed yaw offset in degrees, e.g. to correct a model whose
            // forward axis is not +Z.
            targetRotation = Quaternion.Euler(0, rotationInput, 0) * lookRotation;
          
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);
        }
    }


    /// <summary>
    /// Only X and Z are merged across planes; the Y bounds stay those of the first plane and are
    /// not used for targets.
    /// </summary>
    private void CalculateBounds()
    {
        // Initialize bounds with the first bounding plane's bounds
        Collider firstCollider = boundingPlanes[0].GetComponent<Collider>();
        
        minBounds = firstCollider.bounds.min;

        maxBounds = firstCollider.bounds.max;

        // Iterate through all bounding planes and update bounds
        for (int i = 1; i < boundingPlanes.Length; i++)
        {
            Bounds bounds = boundingPlanes[i].GetComponent<Collider>().bounds;
            minBounds.x = Mathf.Min(minBounds.x, bounds.min.x);
            minBounds.z = Mathf.Min(minBounds.z, bounds.min.z);
            maxBounds.x = Mathf.Max(maxBounds.x, bounds.max.x);
            maxBounds.z = Mathf.Max(maxBounds.z, bounds.max.z);
        }
    }

    private void MoveToRandomPoint()
    {
        // Generate a random point within the bounds
        float randomX = Random.Range(minBounds.x, maxBounds.x);
        float randomZ = Random.Range(minBounds.z, maxBounds.z);
       
        // Set the target position
        targetPosition = new Vector3(randomX, transform.position.y, randomZ);
    }
}
