/*
 * Spins a rigidbody wheel with the up and down arrow keys and passes its spin rate each frame to a
 * shader property on a separate renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;
    Rigidbody m_Rigidbody;
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // The wheel can spin up to 100 rad/s, so the raw motion amount stays within ±1 before it
        // is clamped.
        m_Rigidbody.maxAngularVelocity = 100f;
    }
    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f, 0f, 0f) * acceleration, ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f, 0f, 0f) * acceleration, ForceMode.Acceleration);
        }

        // sets a particular parameter in the wheel motion script
        // in this case sets the motion amount value
        var motionAmount = -m_Rigidbody.angularVelocity.x / 100f;
        // An x angular velocity of -40 gives 0.4, which is clamped to 0.25. Using material rather
        // than sharedMaterial writes to this renderer's own instance.
        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionAmount, -0.25f, 0.25f));
        }
    }
}
