/*
 * Slows game time by setting Time.timeScale for a set period and puts it back to 1 when the period
 * ends.
 */
using UnityEngine;

public class SlowMotionEffect : OtherEffects
{
    [Header("Slow Motion")]
    [SerializeField] private SlowMotionData _slowMotionData;

    public SlowMotionData SlowMotionData
    {
        set
        {
            _slowMotionData = value;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public void SetData(SlowMotionData newData)
    {
        _slowMotionData = newData;
    }

    public override void StartEffect()
    {
        base.StartEffect();

        m_elapsedTime = 0;
        Time.timeScale = _slowMotionData._TimeScaleSlowMotion;
    }
    public override void EndEffect()
    {
        base.EndEffect();
        Time.timeScale = 1.0f;
    }
    
    /// <summary>
    /// Left empty so the base class does not add scaled time. The timer is advanced in FixedUpdate
    /// instead.
    /// </summary>
    protected override void Update()
    {
    }

    protected void FixedUpdate()
    {
        // Uses unscaledDeltaTime, which timeScale does not reduce.
        m_elapsedTime += Time.unscaledDeltaTime;
       
        if (m_elapsedTime >= _slowMotionData._Duration)
        {
            EndEffect();
        }
    }
}
