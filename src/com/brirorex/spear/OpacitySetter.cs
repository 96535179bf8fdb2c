/*
 * Drives an alpha value through a timed sequence of stages, one step per frame. The sequence is an
 * initial delay, then a rise from m_valueMin to m_valueMax (called fade out), then an optional
 * wait, then an optional fall back to the minimum (called fade in), with optional looping. The
 * current stage is held as a delegate in m_doAction, and each SetAction method resets the shared
 * elapsed time before switching to a new stage. Alpha goes either to a CanvasGroup or, through a
 * stored base colour, to a SpriteRenderer or Image. A UnityEvent fires at the end of each stage,
 * and the component disables itself when the sequence ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.brirorex.spear {
    public class OpacitySetter : MonoBehaviour
    {
        [SerializeField] private TypeComponentOpacity m_typeComponentOpacity;

        [SerializeField] CanvasGroup m_canvasGroup;

        [SerializeField] SpriteRenderer m_spriteRenderer;

        [SerializeField] Image m_image;

        /// <summary>
        /// Base colour whose RGB values are reused on every alpha write. OnValidate copies it from
        /// the sprite or image so that their tint is kept.
        /// </summary>
        [SerializeField] Color m_elementToSetColor = new Color();

        float m_elapsedTime;

        [SerializeField] bool m_canFadeIn = true;
        [SerializeField] bool m_canWaitBetweenFade = true;
        [SerializeField] bool m_canLoop = false;

        [SerializeField] float m_durationFadeOut = 1;
        [SerializeField] float m_durationWait = 1;
        [SerializeField] float m_durationFadeIn = 1;
        [SerializeField] float m_durationDelayer;
        [SerializeField] float m_valueMax = 1;
        [SerializeField] float m_valueMin = 0;

        [SerializeField] UnityEngine.Events.UnityEvent OnEndDelayer;
        [SerializeField] UnityEngine.Events.UnityEvent OnEndFadeOut;
        [SerializeField] UnityEngine.Events.UnityEvent OnEndFadeWait;
        [SerializeField] UnityEngine.Events.UnityEvent OnEndFadeIn;

        System.Action m_doAction;
        System.Action<float> m_alphaSetter;

        float CanvasGroupAlpha {
            get { return m_canvasGroup.alpha; } set { m_canvasGroup.alpha = value; }
        }
        Color SpriteRendererColor {
            get { return m_spriteRenderer.color; } set { m_spriteRenderer.color = value; }
        }
        Color ImageColor {
            get { return m_image.color; } set { m_image.color = value; }
        }


        private void OnEnable() {
            // An assigned CanvasGroup takes precedence. Otherwise, colour alpha goes to the
            // SpriteRenderer, or to the Image when no sprite is set.
            if (m_canvasGroup == null) m_alphaSetter = new System.Action<float>(SetColorAlpha);
            else m_alphaSetter = new System.Action<float>(SetAlpha);
            // Starting at the minimum matches the first fade, which begins from m_valueMin.
            m_alphaSetter(m_valueMin);
            SetActionDelayer();
        }

        void SetActionDelayer() {
            m_elapsedTime = 0;
            m_doAction = DoActionDelayer;
        }
        void DoActionDelayer() {
            if (m_elapsedTime >= m_durationDelayer) SetActionFadeOut();
        }

        public void SetActionFadeOut() {
            OnEndDelayer?.Invoke();
            m_elapsedTime = 0;
            m_doAction = DoActionFadeOut;
        }
        void DoActionFadeOut() {
            // Lerp clamps its factor, so overshooting the duration on the last frame still gives
            // exactly m_valueMax. With a duration of 2, the alpha after 0.5 s is a quarter of the
            // way from the minimum to the maximum.
            m_alphaSetter(Mathf.Lerp(m_valueMin, m_valueMax, m_elapsedTime / m_durationFadeOut));
            if (m_elapsedTime >= m_durationFadeOut) {
                // The next stage is chosen before the event fires, so listeners see the new state
                // already set. With neither fade in nor wait enabled, the component disables
                // itself.
                if (m_canFadeIn && m_canWaitBetweenFade) SetActionWait();
                else if (m_canFadeIn) SetActionFadeIn();
                else if (m_canWaitBetweenFade) SetActionWait();
                else enabled = false;
                OnEndFadeOut?.Invoke();
            }
        }
        void SetActionWait() {
            m_elapsedTime = 0;
            m_doAction = DoActionWait;
        }
        void DoActionWait() {
            if (m_elapsedTime >= m_durationWait) {
                if (m_canFadeIn) SetActionFadeIn();
                else enabled = false;
                OnEndFadeWait?.Invoke();
            }
        }
        void SetActionFadeIn() {
            m_elapsedTime = 0;
            m_doAction = DoActionFadeIn;
        }
        void DoActionFadeIn() {
            m_alphaSetter(Mathf.Lerp(m_valueMax, m_valueMin, m_elapsedTime / m_durationFadeIn));
            if (m_elapsedTime >= m_durationFadeIn) {
                // When looping, SetActionFadeOut fires OnEndDelayer again before OnEndFadeIn is
                // invoked.
                if (m_canLoop) {
                    SetActionFadeOut();
                    OnEndFadeIn?.Invoke();
                }
                else {
                    OnEndFadeIn?.Invoke();
                    enabled = false;
                }
            }
        }

        void Update()
        {
            // Time is added before the stage runs, so a stage switched to during this frame starts
            // counting on the next frame.
            m_elapsedTime += Time.deltaTime;
            m_doAction();
        }

        public void SetAlpha(float alpha) {
            CanvasGroupAlpha = alpha;
        }

        public void SetColorAlpha(float alpha) {
            Color color = m_elementToSetColor;
            color.a = alpha;
            if (m_spriteRenderer != null) SpriteRendererColor = color;
            else ImageColor = color;
        }

        /// <summary>
        /// Runs in the editor when inspector values change, and fetches the component that matches
        /// the chosen type from the same GameObject.
        /// </summary>
        private void OnValidate() {
            if (m_typeComponentOpacity == TypeComponentOpacity.CanvasGroup) m_canvasGroup = GetComponent<CanvasGroup>();
            if (m_typeComponentOpacity == TypeComponentOpacity.SpriteRenderer) {
                m_spriteRenderer = GetComponent<SpriteRenderer>();
                m_elementToSetColor = SpriteRendererColor;
            }
            if (m_typeComponentOpacity == TypeComponentOpacity.Image) {
                m_image = GetComponent<Image>();
                m_elementToSetColor = ImageColor;

            }

        }
    }

}
