/*
 * Switches from the main camera to a secondary camera when keypad 1 is pressed while the prompt
 * canvas is visible, but only on the object that is the nearest "Shark"-tagged object to the
 * player, so among several copies of this script only that one reacts. FindClosestShark scans
 * every Shark-tagged object each frame, skipping names containing "Sketchfab_model". On switching,
 * the prompt canvas is hidden and the tracking device shown. SwitchBack restores the main camera
 * but leaves the canvas and device unchanged.
 */
using UnityEngine;

public class CameraSwitch : MonoBehaviour
{   
    public Camera mainCamera, secondaryCamera;
    public Canvas canvasToCheck;
    public GameObject player, trackingDevice;
    public float counter;

    void Update()
    {   

        if (Input.GetKeyDown(KeyCode.Keypad1)){
            counter++;
        }

        GameObject closestShark = FindClosestShark();

        // Check if the canvas is active and the player presses keypad 1
        if (canvasToCheck.gameObject.activeSelf && Input.GetKeyDown(KeyCode.Keypad1) && closestShark == this.gameObject)
        {   
            // Switch cameras
            if (mainCamera.gameObject.activeSelf && secondaryCamera != null)
            {
                secondaryCamera.gameObject.SetActive(true);
                mainCamera.gameObject.SetActive(false);
                canvasToCheck.gameObject.SetActive(false);

                trackingDevice.gameObject.SetActive(true);
            }
           
        }
    }

    public void SwitchBack(){
        mainCamera.gameObject.SetActive(true);
        secondaryCamera.gameObject.SetActive(false);
    }
    
    GameObject FindClosestShark()
    {
        GameObject[] sharks = GameObject.FindGameObjectsWithTag("Shark");

        // Returning null makes the comparison in Update false, so nothing switches, and the
        // warning is logged every frame.
        if (sharks.Length == 0)
        {
            Debug.LogWarning("No sharks found in the scene.");
            return null;
        }

        GameObject closestShark = null;
        float closestDistance = Mathf.Infinity;
        Vector3 centerOfField = player.transform.position;

        foreach (GameObject shark in sharks)
        {   
            if (!shark.name.Contains("Sketchfab_model")){

                float distance = Vector3.Distance(shark.transform.position, centerOfField);

                if (distance < closestDistance)
                {
                    closestDistance = distance;
                    closestShark = shark;
            }
            }
        }

        return closestShark;
    }
}
