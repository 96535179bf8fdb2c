/*
 * Plays a character intro. OnEnable puts the curtains back, shows the canvas fully, restores the
 * blur values recorded in Awake and plays the idle animation. When the animation calls
 * EndAnimCharacter, two coroutines run side by side. One fades the canvas and the blur to zero
 * over duration, then closes the screen and starts the game. The other slides each curtain to its
 * target over durationCurtains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using com.brirorex.spear;

public class CharacterIntro : MonoBehaviour
{
    [SerializeField]
    private float duration;
    [SerializeField]
    private float durationCurtains;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private BlurOptimized blurOptimized;

    [SerializeField]
    private List<RectTransform> curtains;

    [SerializeField]
    private List<Vector3> curtainInitPos;

    [SerializeField]
    private List<Vector3> curtainsLerpPos;

    private float elapsedTime;

    private float blurSizeStart;

    private float blurDownSample;

    private float blurIteration;

    private void OnEnable()
    {
        for(int i = 0; i< curtains.Count; i++)
        {
            curtains[i].position = curtainInitPos[i];
        }

        canvasGroup.alpha = 1;
        elapsedTime = 0;
        blurOptimized.blurSize = blurSizeStart;
        // The recorded downsample is kept as a float and is cast back to the int the blur
        // component expects.
        blurOptimized.downsample = (int)blurDownSample;
        blurOptimized.blurIterations = blurIteration;
        // Needs an Animator on the same object.
        GetComponent<Animator>().Play("CharacterIdle");
    }

    private void Awake()
    {
        // Records each curtain's start and target at the same index as the curtain, and both lerps
        // depend on that match.
        for (int i = 0; i < curtains.Count; i++)
        {
            curtainInitPos.Add(curtains[i].position);
            Vector3 newPos = curtains[i].position;
            // Example: with localScale.x 1 and sizeDelta.x 300, the target is 600 units to the
            // left. A negative scale sends it to the right.
            newPos.x += curtains[i].localScale.x * -2 * curtains[i].sizeDelta.x;
            curtainsLerpPos.Add(newPos);
        }

        blurSizeStart = blurOptimized.blurSize;
        blurDownSample = blurOptimized.downsample;
        blurIteration = blurOptimized.blurIterations;
    }

    //Call in the anim
    public void EndAnimCharacter()
    {
        StartCoroutine(FadeBlur());
        StartCoroutine(SlideCurtains());
    }

    private IEnumerator FadeBlur()
    {
        float ratio = 0;
        // Uses the field elapsedTime, which OnEnable resets. The ratio is updated after the
        // writes, so the first frame shows full alpha and blur.
        while (elapsedTime < duration)
        {
            canvasGroup.alpha = 1 - ratio;
            blurOptimized.blurSize = (1 - ratio) * blurSizeStart;
            // Truncation drops the downsample early. With a start value of 2 and a ratio of 0.6,
            // (int)0.8 gives 0.
            blurOptimized.downsample = (int)((1 - ratio) * blurDownSample);
            blurOptimized.blurIterations = (1 - ratio) * blurIteration;
            elapsedTime += Time.deltaTime;
            ratio = elapsedTime / duration;
            yield return null;
        }

        UIManager.Instance.CloseScreen(true);
        GameManager.Instance.StartGame();
    }
    private IEnumerator SlideCurtains()
    {
        float ratio = 0;
        // Keeps its own timer, so the curtains and the fade can run for different lengths.
        float elapsedTimeCurtains = 0;

        while (ratio < 1)
        {
            for (int i = 0; i < curtains.Count; i++)
            {
                curtains[i].position = Vector3.Lerp(curtainInitPos[i], curtainsLerpPos[i], ratio);
            }
            elapsedTimeCurtains += Time.deltaTime;
            ratio = elapsedTimeCurtains / durationCurtains;
            yield return null;
        }
    }

}
