/*
 * Blinks the Light on this object, on for onTime seconds and off for offTime seconds. The timer
 * accumulates frame time and is reset to zero at each switch, so any time past the threshold is
 * dropped rather than carried over.
 */
using UnityEngine;

public class LedFlicker : MonoBehaviour
{
    public float onTime = 1f;
    public float offTime = 1f;
    private Light transmitterLight;
    private bool isOn = true;
    private float timer = 0f;

    void Start()
    {
        transmitterLight = GetComponent<Light>();
        transmitterLight.enabled = true; // Start with light on
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (isOn && timer >= onTime)
        {
            transmitterLight.enabled = false; // Turn off the light
            timer = 0f;
            isOn = false;
        }
        else if (!isOn && timer >= offTime)
        {
            transmitterLight.enabled = true; // Turn on the light
            timer = 0f;
            isOn = true;
        }
    }
}
