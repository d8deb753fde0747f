using UnityEngine;

/// <summary>
/// Gives each animated object a random playback speed once at start so they don't move in step.
/// </summary>
public class RandomSpeedTracker : MonoBehaviour
{
    public float minVelocity = 0.1f; // Minimum velocity value
    public float maxVelocity = 1.2f; // Maximum velocity value
    public GameObject game;
    private Animator animator;

    void Start()
    {
        // Make sure the animator is assigned
        if (animator == null)
        {
            // animator is never assigned before this, so it always comes from game.
            animator = game.GetComponent<Animator>();
        }

        // Check if the animator is assigned
        if (animator != null)
        {
            // Generate a random velocity within the specified range
            float randomVelocity = Random.Range(minVelocity, maxVelocity);

            // Apply the random velocity to the animation speed of the animator
            animator.speed = randomVelocity;
        }
        else
        {
            Debug.LogWarning("Animator component is missing!");
        }
    }
}
