using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ZoomManager contain effect ZoomInOut 
/// </summary>
public class ZoomManager : MonoBehaviour
{
    #region Getters
    public ZoomInOutData ZoomInOutDataDefault
    {
        get { return _zoomInOutDataDefault; }
    }

    public ZoomInOutData ZoomInOutData
    {
        set { _zoomInOutData = value; }
    }

    public SpringZoomData SpringZoomData
    {
        set { _springZoomData = value; }
    }
    #endregion
  
    #region Fields
    [Header("Zoom In/Out Data")]
    [SerializeField] private ZoomInOutData _zoomInOutDataDefault;
    [SerializeField] private ZoomInOutData _zoomInOutData;

    [Header("Spring Zoom Data")]
    [SerializeField] private SpringZoomData _springZoomData;


    [SerializeField] private PerspectiveSafeZone perspectiveSafeZone;

    Coroutine zoomCoroutine = null;
    // What the running spring adds to the height, so a spring started over it keeps its base
    float springOffset = 0f;
    #endregion

    #region Methods
    public void SetZoomValue(float heightValue)
    {
        perspectiveSafeZone.Height = heightValue;
    }

    /// <summary>
    /// This function is Use to launch Zoom in or out
    /// </summary>

    public void ZoomInOut(ZoomInOutData data =null)
    {
        if (data == null)
            _zoomInOutData = ZoomInOutDataDefault;
        else
            _zoomInOutData = data;

        if (zoomCoroutine != null)
			StopCoroutine(zoomCoroutine);
		springOffset = 0f;

		zoomCoroutine = StartCoroutine(C_ZoomInOut());
    }

    /// <summary>
    /// This coroutine is Use to zoom in or out the game camera
    /// </summary>
    private IEnumerator C_ZoomInOut()
	{
        float elapsedTime   = 0f;

        float initialHeight = perspectiveSafeZone.Height;

        while (elapsedTime < _zoomInOutData.Duration)
		{
            elapsedTime += Time.deltaTime;

            SetZoomValue(Mathf.Lerp(initialHeight, _zoomInOutData.HeightCamera, elapsedTime / _zoomInOutData.Duration));

            yield return null;
		}
        SetZoomValue(_zoomInOutData.HeightCamera);
        zoomCoroutine = null;
    }

    /// <summary>
    /// This function starts a spring zoom coroutine depending on given data
    /// </summary>
    /// <param name="data">Contains duration, amplitude & animation curve data</param>
    public void SpringZoom(SpringZoomData data)
	{
        _springZoomData = data;

        if (zoomCoroutine != null)
            StopCoroutine(zoomCoroutine);

        zoomCoroutine = StartCoroutine(C_SpringZoom());
    }

    /// <summary>
    /// This coroutine is used to move the zoom back and forth
    /// </summary>
    private IEnumerator C_SpringZoom()
	{
        float elapsedTime = 0f;
        float timeRatio = 0f;
        float initialHeight = perspectiveSafeZone.Height - springOffset;

        while (elapsedTime < _springZoomData.Duration)
		{
            // Elapsed / Duration gives a 0 to 1 ratio
            elapsedTime += Time.deltaTime;
            timeRatio = elapsedTime / _springZoomData.Duration;

            // The value added to the camera zoom is deltaZoom * the animation curve's value at timeRatio
            springOffset = _springZoomData.SpringCurve.Evaluate(timeRatio) * _springZoomData.Amplitude;
            SetZoomValue(initialHeight + springOffset);

            yield return null;
        }

        SetZoomValue(initialHeight);
        springOffset = 0f;

        zoomCoroutine = null;
	}
    #endregion
}
