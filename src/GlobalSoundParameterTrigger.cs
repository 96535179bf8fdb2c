/*
 * Sets the assigned global sound parameter to a fixed value whenever a collider tagged Player
 * enters this trigger; leaving the trigger changes nothing.
 */
using nAudio;
using UnityEngine;

public class GlobalSoundParameterTrigger : MonoBehaviour
{
    [SerializeField] private SoundGlobalParameter globalSoundParameter;
    [SerializeField]
    private float parameter;


    private void OnTriggerEnter2D(Collider2D collision)
    {
       if(collision.CompareTag("Player"))
       {
            globalSoundParameter.SetParameter(parameter);
       }
    }
}
