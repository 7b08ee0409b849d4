/*
 * Spins the rigidbody about its local x axis while an arrow key is held and passes a clamped spin
 * amount to a shader property on an optional renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour {
    static class Uniforms {
        internal static readonly int _MotionAmount = Shader.PropertyToID ("_MotionAmount");
    }

    public float acceleration;
    public Renderer motionVectorRenderer;
    Rigidbody m_Rigidbody;

    void Start () {
        m_Rigidbody = GetComponent<Rigidbody> ();
        // Raises the physics spin cap so angular velocity can reach the range scaled below.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update () {
        if (Input.GetKey (KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque (new Vector3 (-1f, 0f, 0f) * acceleration, ForceMode.Acceleration);
        else if (Input.GetKey (KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque (new Vector3 (1f, 0f, 0f) * acceleration, ForceMode.Acceleration);

        // An x spin of -50 rad/s gives 0.5, which the clamp cuts to 0.25.
        float value = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
            motionVectorRenderer.material.SetFloat (Uniforms._MotionAmount, Mathf.Clamp (value, -0.25f, 0.25f));
    }
}
