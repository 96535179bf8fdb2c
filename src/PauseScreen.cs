/*
 * A pause menu. When it is enabled, it fires OnOpenScreen and plays the pause-in sound only if the
 * pause parameter was 0. It then sets that parameter to 1, pauses every started sound except the
 * pause music, and plays the pause music. CancelPause and CancelTpPause both unpause through
 * UIManager, passing false and true respectively. OnDisable fires OnExitScreen.
 */
using UnityEngine;
using UnityEngine.Events;
using nAudio;
using com.brirorex.spear;

public class PauseScreen : SelectableScreen
{
	[SerializeField]
	public UnityEvent OnOpenScreen;
	[SerializeField]
	public UnityEvent OnExitScreen;


	[SerializeField]
	public SoundGlobalParameter PauseSoundParameter;
	[SerializeField]
	public SoundObject PauseMusic;
	[SerializeField]
	public SoundObject PauseIn;
	[SerializeField]
	public SoundObject PauseOut;

	protected override void OnEnable()
    {
		base.OnEnable();
		OnOpenScreen?.Invoke();

		if (PauseSoundParameter.CurrentValue == 0 && PauseIn)
			PauseIn.PlayOneShot(null);
		PauseSoundParameter.SetParameter(1);
		foreach (SoundObject so in AudioManager.Instance.StartedObject.Values)
		{
			if (PauseMusic != so)
				so.Pause();
		}
		PauseMusic.PlayOnce(null);
	}
    public void CancelPause()
	{
		UIManager.Instance.UnPause(false);
	}

	public void CancelTpPause()
	{
		UIManager.Instance.UnPause(true);
	}

	protected void OnDisable()
	{
        OnExitScreen?.Invoke();
	}
}
