using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows canvasToDisplay while the player stands within a per-species distance band of a shark that
/// still carries a "TrackingCamera" child, until the end canvas appears.
/// </summary>
public class ObjectCloseEnough : MonoBehaviour
{
    public Canvas canvasToDisplay; // Reference to the Canvas that should be displayed when the object is close enough
    [Header("Choose tag to find")]
    public string objectTag="Shark";
    /// <summary>
    /// Each band is inclusive at both ends, so min must not exceed max or that species never
    /// triggers.
    /// </summary>
    [Header("Choose distances for each specie")]
    public float minBlackTip=5;
    public float maxBlackTip=15;
    public float minHammer = 5;
    public float maxHammer = 15;
    public float minWhale = 5;
    public float maxWhale = 15;
    public float minBronze = 5;
    public float maxBronze = 15;
    public Canvas initialDisplay;
    public Canvas endTask;
    /// <summary>
    /// Latches true once endTask is active and is never cleared, so the distance checks stop for
    /// good.
    /// </summary>
    private bool taskEnded;
    
    void Start()
    {
        // Disable the Canvas at the start
        canvasToDisplay.gameObject.SetActive(false);
    }
    void Update()
    {
        #region Check if it's the First Time
        if (!taskEnded) //if ends do nothing
        {
            // Runs before the camera check so the latch sets even while another camera is in use.
            CheckIfEnd();
            #region Check for Main Camera
            Camera mainCamera = Camera.main; //check if it's the main camera
            // Only the camera named exactly "Main Camera" counts; while a tracking camera is main,
            // nothing is shown or hidden.
            if (mainCamera != null && mainCamera.gameObject.name == "Main Camera" && mainCamera.enabled)
            {
                //finds sharks
                GameObject[] sharkObjects = GameObject.FindGameObjectsWithTag(objectTag);

                foreach (GameObject shark in sharkObjects)
                {
                    // Check if the Canvas is not null
                    if (canvasToDisplay != null && shark!=null)
                    {
                        // A shark whose tracking camera child is gone no longer shows the canvas,
                        // even inside its band.
                        Transform child = FindChildWithNameContaining(shark.transform, "TrackingCamera");

                        // Calculate the distance between this script's object and the shark
                        float distance = Vector3.Distance(transform.position, shark.transform.position);


                        //Checks for BlackTip
                        if (shark.name.Contains("BlackTip"))
                        {
                            // Returning on the first shark in range stops later sharks in the loop
                            // from hiding the canvas again in the same frame.
                            if (distance >= minBlackTip && distance <= maxBlackTip && child!=null)
                            {
                                // Enable the Canvas if it's not already enabled and the object is not active
                                    if(!canvasToDisplay.gameObject.activeSelf && !initialDisplay.gameObject.activeSelf)
                                    {
                                    canvasToDisplay.gameObject.SetActive(true);
                                    }   
                                // Without this return, an out-of-range shark later in the array
                                // would switch the canvas back off.
                                return;
                            }
                            else
                            {
                                // Disable the Canvas if it's not already disabled
                                if (canvasToDisplay.gameObject.activeSelf)
                                {
                                    // Hides on any out-of-range shark of this species met before
                                    // an in-range one, so the result depends on
                                    // FindGameObjectsWithTag order.
                                    canvasToDisplay.gameObject.SetActive(false);
                                }
                            }
                        }    
                        //Checks for Hammerhead
                        if (shark.name.Contains("Hammerhead"))
                        {
                            if (distance >= minHammer && distance <= maxHammer && child != null)
                            {
                                // Enable the Canvas if it's not already enabled and the object is not active
                                if(!canvasToDisplay.gameObject.activeSelf && !initialDisplay.gameObject.activeSelf)
                                {
                                canvasToDisplay.gameObject.SetActive(true);
                                }    
                                return;
                            }
                            else
                            {
                                // Disable the Canvas if it's not already disabled
                                if (canvasToDisplay.gameObject.activeSelf)
                                {
                                    canvasToDisplay.gameObject.SetActive(false);
                                }
                            }
                        }
                        //Checks for Whale
                        if (shark.name.Contains("WhaleShark"))
                        {
                            if (distance >= minWhale && distance <= maxWhale && child != null)
                            {
                                // Enable the Canvas if it's not already enabled and the object is not active
                                if(!canvasToDisplay.gameObject.activeSelf && !initialDisplay.gameObject.activeSelf)
                                {
                                    canvasToDisplay.gameObject.SetActive(true);
                                }    
                                return;
                            }
                            else
                            {
                                // Disable the Canvas if it's not already disabled
                                if (canvasToDisplay.gameObject.activeSelf)
                                {
                                    canvasToDisplay.gameObject.SetActive(false);
                                }
                            }
                        }
                        //Checks for Bronze
                        if (shark.name.Contains("BronzeShark"))
                        {
                            if (distance >= minBronze && distance <= maxBronze && child != null)
                            {
                                // Enable the Canvas if it's not already enabled and the object is not active
                                if(!canvasToDisplay.gameObject.activeSelf && !initialDisplay.gameObject.activeSelf)
                                {
                                    canvasToDisplay.gameObject.SetActive(true);
                                }   
                                return;
                            }
                            else
                            {
                                // Disable the Canvas if it's not already disabled
                                if (canvasToDisplay.gameObject.activeSelf)
                                {
                                    canvasToDisplay.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }
        #endregion
    }

    /// <summary>
    /// Searches direct children only, not grandchildren; returns the first partial name match or
    /// null.
    /// </summary>
    private Transform FindChildWithNameContaining(Transform parent, string partialName)
    {
        foreach (Transform child in parent)
        {
            if (child.name.Contains(partialName))
            {
                return child;
            }
        }
        return null;
    }
    private void CheckIfEnd()
    {
        if (endTask.gameObject.activeSelf==true)
        {
            taskEnded = true;
        }
    }
}
