using FMODUnity;
using UnityEngine;

/*
 Global Parameter Patch:
 An asset for one FMOD global parameter (a parameter of the Studio system, not of an event), like
 the pause, the chords, the violin or the room size. SetParameter clamps the value to its range,
 keeps it as CurrentValue and writes it to FMOD by the parameter's name. Start, called when the
 AudioManager starts, writes the base value.
*/
[CreateAssetMenu(menuName = "Audio/SoundGlobalParameter")]
public class SoundGlobalParameter : ScriptableObject
{
    [SerializeField]
    private string m_parameterName;
    [SerializeField]
    private float m_baseValue;
    public float m_minValue;
    public float m_maxValue = 1;
    private float m_currentValue;

    public float CurrentValue { get => m_currentValue; }

    public void Start()
    {
        SetParameter(m_baseValue);
    }

    public void SetParameter(float value)
    {
        m_currentValue = Mathf.Clamp(value, m_minValue, m_maxValue);
        RuntimeManager.StudioSystem.setParameterByName(m_parameterName, m_currentValue);
    }
}
