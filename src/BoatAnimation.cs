/*
 * Bobs the object up and down on a sine wave around its starting height each frame, leaving its x
 * and z as they are.
 */
using UnityEngine;

public class BoatAnimation : MonoBehaviour {

    public float speed = 1f;
    public float magnitude = 1f;
    public float offset;  
    
    private Vector3 initialPosition;

        void Start()
    {
        initialPosition = transform.position;
    }

    void Update()
    {

        float newY = initialPosition.y + Mathf.Sin(Time.time * speed + offset) * magnitude;
        transform.position = new Vector3(transform.position.x, newY, transform.position.z);

    }
 
}
