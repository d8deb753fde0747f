using UnityEngine;
using UnityEngine.Serialization;

// Very basic wheel controller for motion blur sample use only
// Applies speed offset to the motion blur script with a material modifier on the car tyre
[RequireComponent(typeof(Rigidbody))]
public class ExampleWheelController : MonoBehaviour
{
    public float acceleration = 0;
    public Renderer motionVectorRenderer = null;

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Lets the wheel spin up to 100 rad/s, the same value the speed below divides by.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // VelocityChange ignores the body's inertia, so each held frame adds acceleration
            // directly to the spin.
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0, 0), ForceMode.VelocityChange);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0, 0), ForceMode.VelocityChange);
        }

        // `100.0` represents the max angular velocity
        float speed = -m_Rigidbody.angularVelocity.x / 100.0f;

        // The material here is instanced from the renderers material so changing the properties here
        // will not change the shared material asset.
        if (motionVectorRenderer)
        {
            // Speed is the fraction of the maximum spin: angularVelocity.x of -50 gives 0.5, which
            // is clamped to 0.25.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(speed, -0.25f, 0.25f));
        }
    }

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
