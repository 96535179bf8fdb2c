/*
 * Replays an InputRecord. Starting a replay resets its index and enables this component, and each
 * physics step then moves the index forward. When the index reaches the record's frame count, the
 * component disables itself and raises OnEndAnimation. StartAnimationWhenOnGround waits for the
 * character's static ground event before it starts.
 */
using UnityEngine;
using UnityEngine.Events;

namespace com.brirorex.spear
{
	public class InputPlayer : MonoBehaviour
	{
		public InputRecord m_RecordInput;
		public Rigidbody2D m_Rigidbody2D;

		[System.Serializable] public class ControlsEvent : UnityEvent<PlayerControls> { }
		public ControlsEvent OnStartAnimation;
		public ControlsEvent OnStartAnimationWhenOnGround;
		public UnityEvent OnEndAnimation;

        private bool m_restartHit;

        public void StartAnimation(InputRecord animation)
        {
            m_restartHit = true;
            m_RecordInput = animation;
            if (OnStartAnimation != null) {
                OnStartAnimation.Invoke(m_RecordInput);
            }
			m_RecordInput.m_index = 0;
            enabled = true;
        }

		public void StartAnimationWhenOnGround(InputRecord animation)
		{
			m_RecordInput = animation;
			if (OnStartAnimationWhenOnGround != null) {
				OnStartAnimationWhenOnGround.Invoke(m_RecordInput);
			}
			PlayerCharacter.OnGround += PlayerCharacterOnGround;
		}

		private void PlayerCharacterOnGround()
		{
			// The handler unsubscribes before it does anything else, so it runs once for each
			// request.
			PlayerCharacter.OnGround -= PlayerCharacterOnGround;
			StartAnimation(m_RecordInput);
		}

        public void Restart()
        {
            m_restartHit = true;
        }

        void Awake() {
			m_RecordInput.m_index = 0;
            enabled = false;
        }

        void FixedUpdate()
        {
            // On a pause frame the index stays where it is. A pending Restart, which
            // StartAnimation also sets, lets one step through and is then used up, so each pause
            // frame in a row needs its own Restart.
            if (m_RecordInput.m_recordPauseButton[Mathf.Min(m_RecordInput.m_index, m_RecordInput.m_recordPauseButton.Count - 1)] && !m_restartHit)
            {
                return;
            }

            if (m_RecordInput.m_recordPauseButton[Mathf.Min(m_RecordInput.m_index, m_RecordInput.m_recordPauseButton.Count - 1)])
            {
                m_restartHit = false;
            }

			m_RecordInput.m_index++;
			// With m_nbFrame 10, playback stops right after the index reaches 9.
			if (m_RecordInput.m_nbFrame - 1 <= m_RecordInput.m_index)
			{
				enabled = false;
				if (OnEndAnimation != null) {
					OnEndAnimation.Invoke();
				}
			}
		}

		void OnDestroy() {
			m_RecordInput.m_index = 0;
		}
	}
}
