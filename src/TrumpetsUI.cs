/*
 * Scales a RectTransform in x and y linearly between minimalScale and maximalScale. The input
 * value comes from PlayerPrefs under m_saveName on enable, or from the slider when
 * UpdateScaleValue is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrumpetsUI : MonoBehaviour
{
	[SerializeField]
	private Slider m_slider = default;
	[SerializeField]
	private string m_saveName = default;

	[SerializeField]
	private float maximalScale = 1f;
	[SerializeField]
	private float minimalScale = 0.3f;

	[SerializeField]
	private RectTransform rectTransform = default;

	private float m_distance;
	private float m_scaleValue;

	private void Awake()
	{
		// Awake runs before OnEnable, so the range is ready for the first ScaleValue call.
		m_distance = maximalScale - minimalScale;
	}

	void OnEnable()
	{
		ScaleValue(PlayerPrefs.GetFloat(m_saveName));
	}

	public void UpdateScaleValue()
	{
		ScaleValue(m_slider.value);
	}

	public void ScaleValue(float currentValue)
	{
		// Example: with the defaults 0.3 and 1, a value of 0.5 gives 0.5 × 0.7 + 0.3 = 0.65. Z
		// stays at 1.
		m_scaleValue = currentValue * m_distance + minimalScale;
		rectTransform.localScale = new Vector3(m_scaleValue, m_scaleValue, 1);
	}
}
