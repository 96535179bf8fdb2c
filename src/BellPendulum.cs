/*
 * Draws a rope from where the object starts to an end-point transform every frame, and controls a
 * spatial sound emitter. While any listed menu sound is playing or the main menu is active, the
 * emitter is stopped and deactivated. Otherwise it is reactivated, and it is asked to play once on
 * each frame when Audio is set. Update runs the base pendulum logic first, then the audio gating,
 * then the rope redraw.
 */
using UnityEngine;
using nAudio;
using com.brirorex.spear;
using System.Collections.Generic;

public class BellPendulum : PendulumVisual
{
    public List<SoundObject> menusSoundObjects = new List<SoundObject>();
    [SerializeField]
    private LineRenderer m_lineRenderer;
    [SerializeField]
    private Transform m_endPointRope;
    private Vector3[] positions = new Vector3[2];
    public SpacialSoundObjectEmitter SpacialSoundObjectEmitter = default;
	public bool Audio;

    protected override void Start()
    {
        base.Start();
        // The anchor is captured once, after the base setup, so the rope's first point stays where
        // the object began.
        positions[0] = transform.position;
    }

    private void OnDisable()
    {
		if (Audio && SpacialSoundObjectEmitter)
		{
			SpacialSoundObjectEmitter.Stop();
		}
    }

    protected override void Update()
    {
        base.Update();

        bool menuSoundPlaying = false;
        // The whole list is scanned, and one playing sound is enough to silence the emitter for
        // this frame.
        for (int i = 0; i < menusSoundObjects.Count; i++)
        {
            if (menusSoundObjects[i].IsPlaying)
            {
                menuSoundPlaying = true;
            }
        }

        if ((menuSoundPlaying || UIManager.Instance.isMainMenuActive) && SpacialSoundObjectEmitter)
        {
            SpacialSoundObjectEmitter.Stop();
            SpacialSoundObjectEmitter.IsActive = false;
        } else if (SpacialSoundObjectEmitter)
        {
            SpacialSoundObjectEmitter.IsActive = true;
        }
            

		if (Audio && SpacialSoundObjectEmitter)
		{
			SpacialSoundObjectEmitter.PlayOnce();
		}

        SetLineRenderer();
    }


    private void SetLineRenderer()
    {
        // Only the end point is refreshed each frame; index 0 keeps the anchor taken in Start.
        positions[1] = m_endPointRope.transform.position;
        m_lineRenderer.SetPositions(positions);
    }



}
