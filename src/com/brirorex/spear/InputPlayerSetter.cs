/*
 * Binds the shared input settings to the Rewired player with the configured id, on Awake or when
 * asked.
 */
using UnityEngine;

namespace com.brirorex.spear
{
	public class InputPlayerSetter : MonoBehaviour
	{
		[SerializeField] private InputSettings m_inputSettings;
		[SerializeField] private int m_playerId;

		void Awake()
		{
			SelectRewiredPlayer();
		}

		public void SelectRewiredPlayer()
		{
			m_inputSettings.Player = Rewired.ReInput.players.GetPlayer(m_playerId);
		}
	}
}
