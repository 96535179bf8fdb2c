/*
 * Empty component with no fields or methods; adding it changes nothing.
 */
using UnityEngine;
using nAudio;

public class AudioManagerRealod : MonoBehaviour
{
}
