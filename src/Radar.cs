/*
 * Turns the child named "Sweep" by lowering its z angle 180 degrees per second, one full turn
 * every two seconds.
 */
using UnityEngine;

public class Radar : MonoBehaviour {

    private Transform sweepTransform;
    private float rotationSpeed;

    private void Awake() {
        sweepTransform = transform.Find("Sweep");
        rotationSpeed = 180f;
    }

    private void Update() {
        sweepTransform.eulerAngles -= new Vector3(0, 0, rotationSpeed * Time.deltaTime);
    }
}
