/*
 * An animator state behaviour that lets animation state callbacks drive sounds. On each enter,
 * update and exit callback it caches the animating object's transform and its
 * MultiSoundObjectEmitter, then raises the matching UnityEvent. Listeners of those events call the
 * public methods. Some play a given SoundObject at the cached transform; the others forward an
 * emitter index to the cached emitter. The index methods do nothing when the animator's object has
 * no MultiSoundObjectEmitter, or before any callback has run.
 */
using UnityEngine;

namespace nAudio
{
    public class AnimationSound : StateMachineBehaviour
    {
        /// <summary>
        /// Overwritten with animator.transform on every enter, update and exit callback, so an
        /// inspector value does not survive the first callback.
        /// </summary>
        public Transform m_Owntransform;

        /// <summary>
        /// Fetched again on each state callback. It stays null when the animator's object has no
        /// MultiSoundObjectEmitter, which turns the index methods into no-ops.
        /// </summary>
        private MultiSoundObjectEmitter soundObjectEmitter;

        public void PlayWithTransform(SoundObject soundObject)
        {
            soundObject.Play(m_Owntransform);
        }

        public void PlayOnceWithTransform(SoundObject soundObject)
        {
            soundObject.PlayOnce(m_Owntransform);
        }

        public void PlayOneShotWithTransform(SoundObject soundObject)
        {
            soundObject.PlayOneShot(m_Owntransform);
        }

        public void Play(int index)
        {
            // Unity's overloaded bool check skips the call both when no emitter was found and when
            // the cached emitter has been destroyed.
            if (soundObjectEmitter)
            {
                soundObjectEmitter.Play(index);
            }
        }

        public void PlayOnce(int index)
        {
            if (soundObjectEmitter)
            {
                soundObjectEmitter.PlayOnce(index);
            }
        }

        public void PlayOneShot(int index)
        {
            if (soundObjectEmitter)
            {
                soundObjectEmitter.PlayOneShot(index);
            }
        }

        public void Stop(int index)
        {
            if (soundObjectEmitter)
            {
                soundObjectEmitter.Stop(index);
            }
        }

        public void Pause(int index)
        {
            if (soundObjectEmitter)
            {
                soundObjectEmitter.Pause(index);
            }
        }

        public void UnPause(int index)
        {
            if (soundObjectEmitter)
            {
                soundObjectEmitter.UnPause(index);
            }
        }

        public UnityEngine.Events.UnityEvent OnStateEnterEvent;

        public UnityEngine.Events.UnityEvent OnStateUpdateEvent;

        public UnityEngine.Events.UnityEvent OnStateExitEvent;

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The cache is refreshed before the event is invoked, so handlers that call the
            // methods above act on this animator's object.
            m_Owntransform = animator.transform;
            soundObjectEmitter = animator.GetComponent<MultiSoundObjectEmitter>();
            OnStateEnterEvent.Invoke();
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_Owntransform = animator.transform;
            // GetComponent runs every frame while the state is active, because this callback fires
            // on each update.
            soundObjectEmitter = animator.GetComponent<MultiSoundObjectEmitter>();
            OnStateUpdateEvent.Invoke();
        }

        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            m_Owntransform = animator.transform;
            soundObjectEmitter = animator.GetComponent<MultiSoundObjectEmitter>();
            OnStateExitEvent.Invoke();
        }

        override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

        }

        override public void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {

        }
    }
}
