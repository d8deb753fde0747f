using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tracker that flies along the reference camera's forward until it hits its own shark or that
/// shark's miss zone.
/// </summary>
public class TrackAShark : MonoBehaviour
{
    private Animator animator; // Reference to the animator component
    public Camera referenceCamera; 
    private bool animationStopped = false;
    private bool isStuck = false; // Track if the tracker is stuck to the shark
    private Rigidbody rb;

    public Canvas congratulationCanvas;
    public Canvas tryagain;
    public GameObject withScript;

    private Vector3 initialPosition;
    private Quaternion initialRotation;

    public AudioSource missSound;
    public AudioSource correctSound;

    public float counter = 0;
    private float missedCounter=0;
    private float decreaseCounter = 0;

    public float TotalMissing=0; //miss countings received in SharkTrackerCounter
    public Canvas EndingCanvas;
    private float times=0;

    private GameObject childWithLight; // Reference to the child object with a light component
    private Light pointLight;

    public GameObject trash;
    private bool skip;
    private Coroutine switching;
    public GameObject skipped;
    void Start()
    {
        // Get reference to the Animator component attached to this GameObject
        animator = GetComponent<Animator>();
        // Requires a child named "Point Light"; Find returns null otherwise and .gameObject
        // throws.
        childWithLight = gameObject.transform.Find("Point Light").gameObject;
        pointLight = childWithLight.GetComponent<Light>();
        rb = GetComponent<Rigidbody>();
         initialPosition = transform.position;
        initialRotation = transform.rotation;

        
    }

    void Update()
    {
        // Once skipped is seen active, skip stays true, and the caught branch runs.
        if(skipped.activeSelf == true) skip = true;
        // Check for controller button press
        if (Input.GetKeyDown(KeyCode.JoystickButton1) && !isStuck)
        {
            StopAnimationAndMoveAwayFromCamera();
        }
        if (!isStuck && skip == false)
        {
            MoveAwayFromCamera();
        }
        else if(referenceCamera != null) // Means it was caught
        {

            congratulationCanvas.gameObject.SetActive(true);
            // Started once, while the caught branch runs each frame until the camera holder is gone.
            if (switching == null) switching = StartCoroutine(WaitBeforeSwitchCamera());

        }



        //Changes color of Light when touching the specific Planes (Red- Trash Yellow- Objective)

        if (trash.gameObject.activeSelf == true)
        {
            pointLight.color = Color.red;
            // Overrides the green set on collision whenever trash is active.
            pointLight.intensity = 20; //Made it twice as power to make trash more visible
        }  
    }

    public float GetTotalMissing()
    {
        return TotalMissing;
    }

    IEnumerator WaitBeforeSwitchCamera()
    {
        // Five-second delay lets the congratulation canvas be seen before the camera switches
        // back.
        yield return new WaitForSeconds(5);
        withScript.GetComponent<CameraSwitch>().SwitchBack();
        Destroying();
        congratulationCanvas.gameObject.SetActive(false);
    }

    void StopAnimationAndMoveAwayFromCamera()
    {
        
        // Disable the animator component to stop the animation
        animator.enabled = false;
        animationStopped = true;
    }

    void MoveAwayFromCamera()
    {
        // Move the object along the camera's forward direction
        transform.position += referenceCamera.transform.forward * Time.deltaTime;
    }

    // Method to detect collein with objects
    void OnCollisionEnter(Collision collision)
    {
        

        // Check if the colliding object is tagged as a "Shark"
        if (collision.gameObject.CompareTag("Shark") && transform.parent.parent == collision.gameObject.transform.parent)
        {
            isStuck = true;
            counter++;
            if (trash.gameObject.activeSelf == true)
            {
                pointLight.color = Color.red;
            }
            else
            {
                pointLight.color = Color.green;
            }
            // Sound plays only on the first hit; later contacts still raise counter.
            if(counter==1)
            {
                correctSound.Play();
            }
        }

        // Check if the colliding object is tagged as a "Miss"
        if (collision.gameObject.CompareTag("Miss") && collision.gameObject.transform.parent == transform.parent.parent)
        {
            // Reset animation state
            animator.enabled = true;
            missSound.Play();
            tryagain.gameObject.SetActive(true);
            StartCoroutine(WaitCanvas());

            TotalMissing = TotalMissing + 1; //counter to adjust Planes later
            missedCounter = missedCounter + 1; //counter to make it faster later
            // Every second miss lowers the animator speed by 0.1, up to 6 times, for a total of
            // 0.6.
            if (missedCounter == 2 && decreaseCounter <= 5)
            {
                missedCounter = 0;
                animator.speed -= 0.1f;
                Debug.Log("Speed" + animator.speed);
                decreaseCounter = decreaseCounter + 1;
            }
        }
    }

    IEnumerator WaitCanvas()
    {
        yield return new WaitForSeconds(3);
        tryagain.gameObject.SetActive(false);
    }
    /// <summary>
    /// Reparents this tracker to its grandparent and destroys its former parent.
    /// </summary>
    void Destroying()
    {
        // Get the current GameObject (child)
        Transform child = transform;

        // Check if the child has a parent
        if (child.parent != null)
        {
            // Get the parent GameObject
            Transform parent = child.parent;

            // Always true after the outer check, so the warning here never runs.
            if (parent != null)
            {
                // Change the parent of the child to the grandparent
                child.SetParent(parent.parent);

                // Destroy the parent GameObject
                Destroy(parent.gameObject);
            }
            else
            {
                Debug.LogWarning("Object doesn't have a parent of parent.");
            }
        }
        else
        {
            Debug.LogWarning("Object doesn't have a parent.");
        }
    }
    
}
