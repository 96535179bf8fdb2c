/*
 * Plays the player's blown sound while a collider tagged m_playerTag is inside this trigger and
 * stops it on exit; nothing happens if the player has no such sound.
 */
using UnityEngine;

public class AirThrusterSound : MonoBehaviour
{
    [SerializeField]
    private string m_playerTag = "Player";
    // Start is called before the first frame update
    void Start()
    {
        // Detached at start so the trigger keeps its world position when the former parent moves.
        transform.parent = null;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag(m_playerTag) && GameManager.Instance.Player.player_Blown)
        {
            GameManager.Instance.Player.player_Blown.Play(GameManager.Instance.Player.transform);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag(m_playerTag) && GameManager.Instance.Player.player_Blown)
        {
            GameManager.Instance.Player.player_Blown.Stop();
        }
    }
}
