// Stand-in for the Locomotion System's NormalCharacterMotor: moves the object toward desiredMovementDirection (world space, length
// up to 1) at its forward, backward and sideways top speeds, changing its velocity by at most maxVelocityChange a physics step.
using UnityEngine;

public class NormalCharacterMotor : MonoBehaviour
{
    public Vector3 desiredMovementDirection;
    public float maxForwardSpeed = 1.5f, maxBackwardsSpeed = 1.5f, maxSidewaysSpeed = 1.5f, maxVelocityChange = 0.2f;

    Vector3 m_Velocity;

    void FixedUpdate()
    {
        Vector3 local = transform.InverseTransformDirection(Vector3.ClampMagnitude(desiredMovementDirection, 1f));
        local = new Vector3(local.x * maxSidewaysSpeed, 0f, local.z * (local.z > 0f ? maxForwardSpeed : maxBackwardsSpeed));
        m_Velocity += Vector3.ClampMagnitude(transform.TransformDirection(local) - m_Velocity, maxVelocityChange);
        transform.position += m_Velocity * Time.fixedDeltaTime;
    }
}
