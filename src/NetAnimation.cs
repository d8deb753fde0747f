/*
 * Pulses this object's local scale on X and Z between its starting size and 0.5 above it, at
 * scaleFactor * scaleSpeed units per second. Y is left unchanged.
 */
using UnityEngine;

public class NetAnimation : MonoBehaviour
{   
    public float scaleFactor = 0.5f;
    public float scaleSpeed = 1.0f;

    private Vector3 originalScale;
    private Quaternion originalRotation;
    private bool increasingScale = true;

    // Start is called before the first frame update
    void Start()
    {
        originalScale = transform.localScale;
        originalRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {   
        float scaleAmount = scaleFactor * Time.deltaTime * scaleSpeed;

        if (increasingScale)
        {
            transform.localScale += new Vector3(scaleAmount, 0, scaleAmount);
            // The check runs after the step is added, so X can pass the limit slightly. For
            // example, starting at 1.0 with steps of 0.04, 1.48 becomes 1.52 before the scale
            // reverses.
            if (transform.localScale.x >= originalScale.x + 0.5f)
            {
                increasingScale = false;
            }
        }
        else
        {
            transform.localScale -= new Vector3(scaleAmount, 0, scaleAmount);
            if (transform.localScale.x <= originalScale.x)
            {
                increasingScale = true;
            }
        }
    }
}
