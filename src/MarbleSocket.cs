/*
 * Takes in marbles: a tagged ball entering the trigger fires the event and returns the ball's
 * parent pooled object to its pool.
 */
using UnityEngine;
using UnityEngine.Events;

public class MarbleSocket : MonoBehaviour
{
    [SerializeField] private string m_marbleBallTag = "MarbleBall";


    [SerializeField] private UnityEvent OnTrrigerWithBall;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(m_marbleBallTag))
        {
            OnTrrigerWithBall.Invoke();
            collision.transform.parent.GetComponent<PoolObject>().Dispose();
        }
    }
}
