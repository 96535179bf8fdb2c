/*
 * Runs the credits menu. A black backdrop is shown while the menu is enabled, and a RectTransform
 * scrolls upward each frame, snapping back to its start once the end marker reaches the max
 * marker, so the credits loop. FadeInBlackScreen ramps an Image's alpha up over durationFade and
 * then loads the transition scene. PlayCreditSound starts the credit sound once the menu sound has
 * stopped. The start position is recorded in OnEnable and restored in OnDisable, so every opening
 * scrolls from the same place.
 */
using com.brirorex.spear;
using System.Collections;

using nAudio;
using UnityEngine;

using UnityEngine.UI;

public class CreditsScreen : Menu
{
	[SerializeField]
	public GameObject m_blackBG;
	[SerializeField]
    private RectTransform m_partitionWorker;
    [SerializeField]
    private RectTransform m_maskParent;
    private Vector3 m_startPositionWorker;
    [SerializeField]
    private RectTransform m_maxPoint;
    [SerializeField]
    private RectTransform m_endPoint;
	[SerializeField]
	private float m_speed = 2f;
	[SerializeField]
	private float elapsedTimeFade;
	[SerializeField]
	private float durationFade;
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private Image blackBG;
	[SerializeField]
	private bool waitInit;

	[SerializeField]
	private SoundObject menuSoundObject = default;
	[SerializeField]
	private SoundObject creditSound = default;


	protected override void OnEnable()
    {
		base.OnEnable();
		m_blackBG.SetActive(true);
		m_startPositionWorker = m_partitionWorker.position;
    }

    protected void OnDisable()
    {
		m_blackBG.SetActive(false);
		m_partitionWorker.position = m_startPositionWorker;
    }

    private void Update()
    {
		// When waitInit is set in the Inspector, scrolling is frozen entirely.
		if (waitInit)
			return;
        // The reset is checked before the move. Example: with m_speed 2 and a 0.02 s frame, the
        // worker rises 0.04 units per frame, and the reset frame still adds one step from the
        // start position.
        if(m_endPoint.position.y >= m_maxPoint.position.y)
        {
            m_partitionWorker.position = m_startPositionWorker;
        }
        m_partitionWorker.position += Vector3.up * m_speed * Time.deltaTime;
    }

	public void FadeInBlackScreen()
	{
		// Resetting the counter here makes every call ramp from fully transparent.
		elapsedTimeFade = 0;
		StartCoroutine(C_FadeInBlackScreen());
	}

	public IEnumerator C_FadeInBlackScreen()
	{
		Color colorFaded = Color.black;
		while (elapsedTimeFade < durationFade)
		{
			// Example: with durationFade 2 and 0.5 s elapsed, alpha is 0.25. The loop ends before
			// alpha reaches exactly 1, and a durationFade of 0 or less goes straight to the scene
			// load.
			colorFaded.a = elapsedTimeFade / durationFade;
			blackBG.color = colorFaded;
			elapsedTimeFade += Time.deltaTime;
			yield return null;
		}
		GameManager.Instance.LoadScene("TransitionScene");
	}

	public void PlayCreditSound()
	{
		// Both sound objects must be assigned, and nothing plays while the menu sound is still
		// playing.
		if(menuSoundObject && !menuSoundObject.IsPlaying && creditSound)
        {
			creditSound.Play(transform);
        }
	}
}
