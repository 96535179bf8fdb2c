/*
 * Activates the assigned cinematic object when a 2D collider tagged Player enters this trigger.
 */
using UnityEngine;

public class TriggerCinematique : MonoBehaviour
{
    [SerializeField] private GameObject m_cinematiqueGameObject;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag=="Player")
        {
            m_cinematiqueGameObject.SetActive(true);
        }
    }
}
