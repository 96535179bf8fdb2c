/*
 * Routes a progression trigger's parameter through a global sound parameter when one is assigned,
 * and otherwise falls back to the base behaviour. Writes go to both.
 */
using UnityEngine;

public class GlobalParameterProgretion : TriggerProgretion
{
    [SerializeField] private SoundGlobalParameter m_SoundGlobalParameter;
    [SerializeField] public float minOfset=0;
    [SerializeField] public float maxOfset = 0;
    public override float Parameter
    {
        get
        {
            if(m_SoundGlobalParameter)
            {
                return m_SoundGlobalParameter.CurrentValue;
            }
            return base.Parameter;
        }

        set
        {
            if(m_SoundGlobalParameter)
            {
                m_SoundGlobalParameter.SetParameter(value);
            }
            base.Parameter = value;
        }
    }

    public override float Min
    {
        get
        {
            if (m_SoundGlobalParameter)
            {
                // The offsets narrow the range: min 0, max 10, minOfset 1 and maxOfset 2 give 1 to
                // 8. Without a sound parameter, both bounds are -1.
                return m_SoundGlobalParameter.m_minValue + minOfset;
            }
            return -1;
        }

        // Assignments are ignored; the bounds come only from the sound parameter.
        set
        {
        }
    }

    public override float Max
    {
        get
        {
            if (m_SoundGlobalParameter)
            {
                return m_SoundGlobalParameter.m_maxValue - maxOfset;
            }
            return -1;
        }

        set
        {
        }
    }
}
