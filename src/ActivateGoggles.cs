using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Keypad5 toggles the goggles object and the profile's Lens Distortion together, unless the helper
/// canvas is open.
/// </summary>
public class ActivateGoggles : MonoBehaviour
{   
    public GameObject objectToToggle;
    private bool isObjectEnabled = false;

    private PostProcessVolume postProcessVolume;
    public GameObject postFXObject;
    public Canvas helper;
    private void Start()
    {
        // Get the PostProcessVolume component
        postProcessVolume = postFXObject.GetComponent<PostProcessVolume>();
    }
    // Update is called once per frame
    void Update()
    { 
        if(!helper.gameObject.activeSelf && Input.GetKeyDown(KeyCode.Keypad5))
        {
            // The state is kept here and not read from objectToToggle, so toggling that object
            // elsewhere puts the two out of step.
            isObjectEnabled = !isObjectEnabled; // Toggle the state
            objectToToggle.SetActive(isObjectEnabled); // Enable/disable the object

            // Check if the PostProcessVolume component is assigned
            if (postProcessVolume != null && postProcessVolume.profile.TryGetSettings(out LensDistortion lensDistortion))
            {
                 // Enable/disable Lens Distortion
                lensDistortion.enabled.value = isObjectEnabled;
            }
        }
    }
}
