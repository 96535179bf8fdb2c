using UnityEngine.Events;

namespace nAudio
{
    /// <summary>
    /// Raised by Params with the new value each time an event parameter's value changes.
    /// </summary>
    [System.Serializable]
    public class ParameterEvent : UnityEvent<float>
    {
    }
}
