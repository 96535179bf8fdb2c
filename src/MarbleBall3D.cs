/*
 * Drives the 3D half of a marble. On enable it queues upward and forward impulses, clears velocity
 * and built-in gravity and recentres itself locally. Each physics step it then applies its own
 * scaled gravity and a random spin.
 */
using UnityEngine;

public class MarbleBall3D : MonoBehaviour
{
    [SerializeField] Rigidbody rb;
    [SerializeField] public MarbleBall m_marbleBallParent;

    private static float globalGravity = -9.81f;


    [SerializeField] private float forceY = 1.0f;
    [SerializeField] private float forceZ = 1.0f;
    [SerializeField] private float gravityScale = 1.0f;

    private void OnEnable()
    {
        ImpulseBall();
        rb.velocity = Vector3.zero;
        rb.useGravity = false;
        this.transform.localPosition = Vector3.zero;
    }
    private void FixedUpdate()
    {
        // ForceMode.Acceleration ignores mass; with gravityScale 2 the ball gains -19.62 units/s²
        // on y.
        Vector3 gravity = globalGravity * gravityScale * Vector3.up;

        rb.AddForce(gravity, ForceMode.Acceleration);

        transform.Rotate(m_marbleBallParent.m_randomVectorRotation, UnityEngine.Random.Range(0, 360) * Time.fixedDeltaTime * m_marbleBallParent.m_speedRotation);
    }

    private void ImpulseBall()
    {
        rb.AddForce(Vector3.up * forceY, ForceMode.Impulse);
        rb.AddForce(Vector3.forward * forceZ, ForceMode.Impulse);
        rb.useGravity = false;
    }
}
