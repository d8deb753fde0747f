/*
 * Each time a collider tagged music enters this trigger, it swaps the target's AudioSource between
 * two clips and restarts playback: newAudioClip first, then oldClip, and so on in turn.
 */
using UnityEngine;

public class SurfaceDetector : MonoBehaviour
{
    public AudioClip newAudioClip;
    public AudioClip oldClip;
    public GameObject targetGameObject; // Object whose AudioSource we want to modify
    /// <summary>
    /// The value is 0 before switching to the new clip and 1 before switching back; no other value
    /// occurs.
    /// </summary>
    private float counter;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("music"))
        {
            // Check if the target GameObject is assigned
            if (targetGameObject != null)
            {
                // Get the AudioSource component from the target GameObject
                AudioSource audioSource = targetGameObject.GetComponent<AudioSource>();

                // The warning branch below is reached only when counter is 0 and no AudioSource
                // was found.
                if (audioSource != null && counter==0)
                {
                    // Update the AudioSource's clip
                    audioSource.Stop();
                    audioSource.clip = newAudioClip;
                    audioSource.Play();

                    counter = counter + 1;
                }
                else if(counter == 1)
                {
                    audioSource.Stop();
                    audioSource.clip = oldClip;
                    audioSource.Play();
                    counter = 0;

                }
                else
                {
                    Debug.LogWarning("No AudioSource component found on the target GameObject.");
                }
            }
            else
            {
                Debug.LogWarning("Target GameObject is not assigned.");
            }
        }
    }
}
