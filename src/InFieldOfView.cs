/*
 * Shows the viewing indicator while this object's position lies inside the main camera's frustum.
 * Keypad 1 then switches once to sharksCamera, sets textField to newText and hides the image.
 * Seven seconds later the coroutine returns to the main camera and hides the indicator. The viewed
 * flag stops the whole check from running again afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class InFieldOfView : MonoBehaviour
{
    public Camera mainCamera, sharksCamera;
    public float speed = 3f;
    private bool viewed = false;
    public GameObject viewing;
    public GameObject image;
    public TMP_Text textField;
    public string newText;

    private void Update()
    {
        if (!viewed && mainCamera.gameObject.activeSelf){
            if (IsInView())
            {
                viewing.gameObject.SetActive(true);
                if (Input.GetKeyDown(KeyCode.Keypad1)) {
                        sharksCamera.gameObject.SetActive(true);
                        mainCamera.gameObject.SetActive(false);
                        textField.text = newText;
                        image.gameObject.SetActive(false);
                        StartCoroutine(WaitAndPerformAction());
                        viewed = true;
                }    
            }
            else{
                viewing.gameObject.SetActive(false);
            }
        }
        
    }

    private bool IsInView()
    {
        // Calculate the camera's frustum planes
        Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(mainCamera);

        // Get the object's position
        Vector3 objectPosition = transform.position;

        // Check if the object is in the camera's frustum
        foreach (Plane plane in frustumPlanes)
        {
            // A point is inside only if it lies on the positive side of all six frustum planes.
            // Only the pivot position is tested, not the renderer bounds, so a partly visible
            // object can count as out of view.
            if (plane.GetDistanceToPoint(objectPosition) < 0)
            {
                return false; // Object is outside the frustum
            }
        }

        return true; // Object is inside the frustum
    }

    private IEnumerator WaitAndPerformAction()
    {
        yield return new WaitForSeconds(7f); // Wait for 7 seconds

        mainCamera.gameObject.SetActive(true);
        sharksCamera.gameObject.SetActive(false);
        viewing.gameObject.SetActive(false);
    }
}
