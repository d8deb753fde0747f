/*
 * Shows an info canvas at start and, while it is active, keeps the player's PlayerMovement
 * disabled and the tracker canvas hidden. Keypad 1 replaces the canvas text with textToDisplay,
 * hides the image and starts a 12-second coroutine that re-enables movement and then hides the
 * canvas. Each press starts another coroutine, so the canvas closes 12 seconds after the first
 * press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Displaying : MonoBehaviour
{   
    public Canvas canvasToDisplay, tracker;
    public TMP_Text textToChange;
    public RawImage toDisable;
    public string textToDisplay;
    public GameObject playerObject;
    private PlayerMovement playerMovementScript;
    void Start()
    {   
        // Get the PlayerMovement script attached to the player object
        playerMovementScript = playerObject.GetComponent<PlayerMovement>();
        canvasToDisplay.gameObject.SetActive(true);
        tracker.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Keypad1)){

            textToChange.text = textToDisplay;
            toDisable.gameObject.SetActive(false);
            StartCoroutine(DisableCanvasAfterDelay(12f));
        }
        // This is re-applied every frame, so movement stays off even if something else enables it
        // while the canvas is up.
        if (canvasToDisplay.gameObject.activeSelf){
            playerMovementScript.enabled = false;
            tracker.gameObject.SetActive(false);
        }
    }

    // Method to freeze player movement
    void FreezePlayer()
    {
        playerMovementScript.enabled = false;
        tracker.gameObject.SetActive(false);
    }

    // Method to unfreeze player movement
    void UnfreezePlayer()
    {
        playerMovementScript.enabled = true;
    }

    IEnumerator DisableCanvasAfterDelay(float delay)
    {
        // Wait for the specified delay
        yield return new WaitForSeconds(delay);
        
        // Unfreeze player movement
        playerMovementScript.enabled = true;
        
        // Disable the canvas
        canvasToDisplay.gameObject.SetActive(false);
    }
}
