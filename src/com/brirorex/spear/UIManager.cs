/*
 * Runs the game's UI: the first instance becomes Instance, and any later one destroys itself. It
 * tracks one current and one previous screen and switches the Rewired input category between UI,
 * UI-without-control and player as screens open, close or lose control. Pause and UnPause set the
 * time scale, blur and pause flag and resume sounds, while Start restores volumes and, after a
 * delay, the saved language. Each frame, Update compares the EventSystem selection with the last
 * one and raises OnButtonChanged through DispatchSelectionUpdated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using nAudio;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Localization;

namespace com.brirorex.spear
{

	public class UIManager : MonoBehaviour
	{
		/// <summary>
		/// instanciation de l'UIManager
		/// </summary>
		private static UIManager _instance;
		public static UIManager Instance { get { return _instance; } }

		[Rewired.ActionIdPropertyAttribute(typeof(RewiredConsts.Category))]
		[SerializeField] int _categoryControlerUI;
		
		[Rewired.ActionIdPropertyAttribute(typeof(RewiredConsts.Category))]
		[SerializeField] int _categoryControlerUINoControl;
		
		[Rewired.ActionIdPropertyAttribute(typeof(RewiredConsts.Category))]
		[SerializeField] int _categoryControlerPlayer;
		
		[SerializeField] GameObject m_splashScreen;
		[SerializeField] GameObject m_tempManager;
		[SerializeField] Camera m_cameraUI;
		
		[SerializeField] GameObject m_lastScreen;
		[SerializeField] GameObject m_currentScreen;
		[SerializeField] GameObject m_pauseScreen;
		[HideInInspector] public SettingsScreen m_settingsScreen;
		
		[SerializeField] GameObject m_backgroundUI;
		
		[SerializeField] GameObject m_pauseDisablePopIn;
		[SerializeField] GameObject m_placeIndicationPopIn;

		public bool isMainMenuActive;

		public UnityEvent OnLoad;

		[Header("Rewired")]
		[SerializeField] EventSystem m_eventSystem;

		public InputSettings m_InputSettings;

		public Rewired.Player m_Player;

		public UnityEvent OnButtonChanged;

		public static event Action OnCloseMenu;

		GameObject m_lastSelectedGameObject;

		[SerializeField] BlurOptimized m_blurOptimized;

		[SerializeField] SoundVCAObject m_musicVCA, m_soundVCA;

		[SerializeField] public SoundObject PauseMusic,PauseOut;
		[SerializeField] public SoundGlobalParameter PauseSoundParameter;
		
		public int CategoryControlerUI { get => _categoryControlerUI; }

		public int CategoryControlerUINoControl { get => _categoryControlerUINoControl; }
		void Awake()
		{
			// The first instance wins; a later one destroys its own GameObject and returns before
			// touching _instance, and OnDestroy leaves the static alone for it.
			if (_instance)
			{
				Destroy(gameObject);
				return;
			}
			_instance = this;
			m_Player = ReInput.players.GetPlayer(0);
		}

		void Start ()
		{
			isMainMenuActive = true;
			m_lastScreen = m_currentScreen;
			// TempManager.hasStartGame is static, so it survives scene reloads: the splash screen
			// and the TempManager copy appear only on the first Start, and later Starts reopen the
			// serialized current screen with its background.
			if (!TempManager.hasStartGame)
			{
				OpenScreen(m_splashScreen);
				Instantiate(m_tempManager);
				TempManager.hasStartGame = true;
			}

			else if(m_currentScreen != null)
			{
				OpenScreen(m_currentScreen);
				m_backgroundUI.SetActive(true);
			}
			
			
			// Missing volume keys are seeded with 1 before they are read, so a first launch plays
			// at full volume.
			if (!PlayerPrefs.HasKey("Music"))
			{
				PlayerPrefs.SetFloat("Music",1f);
				Debug.Log("NO PLAYER PREFS FOUNDED");
			}
			
			if (!PlayerPrefs.HasKey("Sound"))
			{
				Debug.Log("NO PLAYER PREFS FOUNDED");
				PlayerPrefs.SetFloat("Sound",1f);
			}

			m_musicVCA.Volume = PlayerPrefs.GetFloat("Music");
			m_soundVCA.Volume = PlayerPrefs.GetFloat("Sound");
			StartCoroutine(WaitForLocalisationInit());
		}

		IEnumerator WaitForLocalisationInit()
		{
			// WaitForSeconds uses scaled time, so if Pause sets the time scale to 0 before this
			// ends, the language is applied only once the time scale is raised again, as UnPause
			// does.
			yield return new WaitForSeconds(3);
			// GetInt returns 0 for a missing key; only a value equal to English selects English,
			// and any other value gives French.
			if (PlayerPrefs.GetInt("Language") == (int)Languages.English)
			{
				SetLanguage("English");
			}
			else
			{
				SetLanguage("French");
			}
			Debug.Log(PlayerPrefs.GetInt("Language"));

		}
		/// <summary>
		/// la méthode permet d'ouvrir le screen souhaité en fonction de nextMenu
		/// </summary>
		/// <param name="nextMenu">écran souhaité à l'ouverture</param>
		public void OpenScreen(GameObject nextMenu = null)
		{
			//Pour les images et les textes en pop-in dans le jeu 
			DeactivePauseDisablePopIn();
			
			m_cameraUI.enabled = true;
			m_InputSettings.CategoryControler = CategoryControlerUI;

			if (m_currentScreen != null)
			{
				m_currentScreen.SetActive(false);
			}

			// The hidden screen is recorded as the last one, so the parameterless OpenScreen can
			// return to it.
			m_lastScreen = m_currentScreen;
			// nextMenu is activated without a null check, so callers must pass a screen; a call
			// with no argument binds to the parameterless overload instead of using this default.
			nextMenu.SetActive(true);
			m_currentScreen = nextMenu;

			if (m_lastSelectedGameObject != null && m_lastSelectedGameObject.GetComponent <CustomButton >() != null)
			{
				m_lastSelectedGameObject.GetComponent<CustomButton>().enabled = true;
			}
			

		}
		
		public void SetUINoControl()
		{
			m_InputSettings.CategoryControler = CategoryControlerUINoControl;

		}
		/// <summary>
		/// permet d'ouvrir le screen précédalement ouvert
		/// </summary>
		public void OpenScreen()
		{
			//Pour les images et les textes en pop-in dans le jeu
		
			DeactivePauseDisablePopIn();
			
			m_cameraUI.enabled = true;
			
			m_InputSettings.CategoryControler = CategoryControlerUI;
			// Swaps the current and last screens: with A current and B last, the call shows B and
			// records A as last, so calling it twice returns to A; m_lastScreen must be set.
			GameObject nexMenu = m_lastScreen;
			if (m_currentScreen != null)
			{
				m_currentScreen.SetActive(false);
			}

			m_lastScreen = m_currentScreen;
			nexMenu.SetActive(true);
			m_currentScreen = nexMenu;

		}

		public void Pause()
		{
			Time.timeScale = 0;
			// The pause screen is opened after time is frozen, and OpenScreen switches input to
			// the UI category and turns on the UI camera.
			Physics2D.Simulate(0);
			OpenScreen(m_pauseScreen);

			GameManager.Instance.isInPause = true;
			m_blurOptimized.enabled = true;
		}




		/// <summary>
		/// La méthode permet de faire pop ingame les images ou du texte pour les activer ou les désactiver 
		/// </summary>
		public void ActivePauseDisablePopIn()
		{
			//on active l'image ou le texte du pop in
			m_pauseDisablePopIn.SetActive(true);
			
			m_pauseDisablePopIn.GetComponent<OpacitySetter>().enabled = true;
		}
		public void DeactivePauseDisablePopIn()
		{
			// OpenScreen calls this first, so opening any screen hides both pop-ins.
			m_pauseDisablePopIn.GetComponent<OpacitySetter>().enabled = false;

			m_pauseDisablePopIn.SetActive(false);

			//le texte
			m_placeIndicationPopIn.GetComponent<OpacitySetter>().enabled = true;

			m_placeIndicationPopIn.SetActive(false);


		}
		public void UnPause(bool tp = false)
		{
			Time.timeScale = 1;
			Physics2D.Simulate(1);
			
			GameManager.Instance.isInPause = false;
			m_blurOptimized.enabled = false;
			if (PauseSoundParameter)
			{
				PauseSoundParameter.SetParameter(0f);
			}
			
			// Every started sound resumes, except that when tp is set, those listed in the
			// AudioTeleportSettings sound or ambiance lists stay paused.
			foreach (SoundObject soundObject in AudioManager.Instance.StartedObject.Values)
			{
				if (!tp)
				{
					soundObject.UnPause();
					
				}
				else
				{
					AudioTeleportSettings audioTeleportSettings = AudioManager.Instance.GetComponent<AudioTeleportSettings>();
						
					if (!audioTeleportSettings.soundObjects.Contains(soundObject) && !audioTeleportSettings.ambiances.Contains(soundObject))
					{
						soundObject.UnPause();
					}
				}
			}

			// UnPause leaves the pause screen open; CloseScreen hides it and hands input back to
			// the player.
			PauseMusic.Stop();
			if (PauseOut)
			{
				PauseOut.PlayOneShot(null);
			}
		}

		public void CloseScreen(bool callEvent = true)
		{
			isMainMenuActive = false;
			m_cameraUI.enabled = false;
			m_backgroundUI.SetActive(false);
			m_blurOptimized.enabled = false;
			m_InputSettings.CategoryControler = _categoryControlerPlayer;
			if (m_currentScreen != null)
			{
				m_currentScreen.SetActive(false);
			}


			m_currentScreen = null;
			
			if (callEvent)
			{
				// OnCloseMenu is static, so subscribers hear closes from whichever UIManager
				// raises it; passing callEvent as false closes silently.
				OnCloseMenu?.Invoke();

			}
		}

		public void CloseGame()
		{
			Application.Quit();
		}
		
		/// <summary>
		/// méthode de destruction du UIManager
		/// </summary>
		void OnDestroy()
		{
			m_lastScreen = null;
			// Only the registered instance clears the static, so a duplicate destroyed in Awake
			// does not unset it.
			if (this == _instance)
			{
				_instance = null;
			}
		}

		public void SetLanguage(string languageName)
		{
			// Matches the enum name, so Start's "English" selects English, and every other string,
			// including "French", selects French.
			if (languageName == Languages.English.ToString())
			{
				Localization_EventManager.ChangeLanguage(Languages.English);
				return;
			}
			Localization_EventManager.ChangeLanguage(Languages.French);
		}

		private void DispatchSelectionUpdated(GameObject newSelectedGameObject, GameObject previousSelectedGameObject)
		{
			// Nothing is raised when either side is null, such as the first selection after
			// nothing was selected.
			if (!newSelectedGameObject || !previousSelectedGameObject)
			{
				return;
			}

			ButtonController previousButton = previousSelectedGameObject.GetComponentInParent<ButtonController>();
			ButtonController newButton = newSelectedGameObject.GetComponentInParent<ButtonController>();

			// Fires only when both objects sit under the same ButtonController; if neither has
			// one, both lookups are null and it fires as well.
			if (previousButton == newButton)
			{
				OnButtonChanged.Invoke();
			}
		}
        
		void Update()
		{
			GameObject newSelectGameObject = m_eventSystem.currentSelectedGameObject;
			if (newSelectGameObject != m_lastSelectedGameObject)
			{
				// Dispatch runs before the stored selection is replaced, so it receives the old
				// object as the previous one.
				DispatchSelectionUpdated(newSelectGameObject, m_lastSelectedGameObject);
				m_lastSelectedGameObject = newSelectGameObject;
			}
		}
	}
}
