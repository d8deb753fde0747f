/*
 * Once the first task's end canvas has appeared, watches the distance from the player to the boat.
 * Within 30 units it shows the nearBoat prompt, and keypad 3 there starts the next task. That step
 * picks up to numberOfSharks distinct sharks at random, skipping any with a "TrackingCamera"
 * object in their hierarchy or "Sketchfab" in their name. For each chosen shark it activates the
 * Trash-tagged direct children and turns the light under a TrackingDeviceLeft child red, then
 * shows the radar. foundBoat keeps this from running twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class NearBoat : MonoBehaviour
{   

    public Canvas endCanvas;
    private bool task1End = false;
    public GameObject boat, player;
    public Canvas nearBoat;
    public int numberOfSharks = 3;
    private bool foundBoat = false;
    private GameObject[] sharks;
    private List<GameObject> filteredSharks;
    private List<GameObject> randomSharks;
    public Canvas trackingCanvas;
    private bool HasCamera;
    public GameObject radar;

    // Start is called before the first frame update
    void Start()
    {   
        // The shark list is captured once here, so sharks spawned or tagged later are never
        // considered.
        sharks = GameObject.FindGameObjectsWithTag("Shark");
        Debug.Log(sharks.Length);
        filteredSharks = new List<GameObject>();
        randomSharks = new List<GameObject>();
        radar.gameObject.SetActive(false);
        
    }

    // Update is called once per frame
    void Update()
    {
        // task1End latches: hiding the end canvas again does not clear it.
        if (endCanvas.gameObject.activeSelf){
            task1End = true;
            trackingCanvas.gameObject.SetActive(false);
        }

        if (task1End && !foundBoat){
            trackingCanvas.gameObject.SetActive(false);
            if (Vector3.Distance(player.transform.position, boat.transform.position)< 30f)
            {
                nearBoat.gameObject.SetActive(true);
                if (Input.GetKeyDown(KeyCode.Keypad3)){
                foundBoat = true;
                nearBoat.gameObject.SetActive(false);

                foreach (GameObject shark in sharks)
                {   
                    // Passing true includes inactive children, so a disabled tracking camera still
                    // excludes its shark.
                    Transform[] children = shark.GetComponentsInChildren<Transform>(true);

                    HasCamera = false;
                    foreach (Transform child in children)
                    {   

                        if (child.name.Contains("TrackingCamera")){
                            HasCamera = true;
                        }
                    }

                    if (!HasCamera && !shark.name.Contains("Sketchfab"))
                    {
                        filteredSharks.Add(shark);
                    }
                }

                // Determine the actual number of elements to display (to avoid index out of range error)
                int sharksToDisplay = Mathf.Min(numberOfSharks, filteredSharks.Count);

                // Get a unique set of random GameObjects from the list until we have enough
                while (randomSharks.Count < sharksToDisplay)
                {
                    // Each pass draws an index at random and retries on duplicates. Because the
                    // count is capped at filteredSharks.Count, the loop ends once every candidate
                    // is taken; for example, 3 wanted from 2 candidates selects both.
                    int randomIndex = Random.Range(0, filteredSharks.Count);
                    GameObject sharkToAdd = filteredSharks[randomIndex];

                    // Add to the list only if it's not already selected
                    if (!randomSharks.Contains(sharkToAdd) && !sharkToAdd.name.Contains("Sketchfab"))
                    {
                        randomSharks.Add(sharkToAdd);
                    }
                }

                // Activate the tagged children of each selected object
                foreach (GameObject shark in randomSharks)
                {
                    // Only direct children are scanned here, unlike the filter above, which
                    // searches the whole hierarchy.
                    foreach (Transform child in shark.transform)
                    {
                        if(child.CompareTag("Trash")){
                            child.gameObject.SetActive(true);
                        }
                        if(child.name.Contains("TrackingDeviceLeft")){
                            Light light = child.GetComponentInChildren<Light>();
                            if (light != null){
                                light.color = Color.red;
                            }
                        }
                        
                    }
                }

                radar.gameObject.SetActive(true);

                }
            }else
            {
                nearBoat.gameObject.SetActive(false);
            }   
        }    
    }
}
