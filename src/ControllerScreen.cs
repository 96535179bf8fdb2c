/*
 * Shows the controls picture for the saved language when this menu opens. The entries at indices 0
 * and 1 of all three picture lists are hidden first. Then the first joystick's hardware type id is
 * read if a joystick is present, and the PC entry at the saved language index is shown.
 */
using com.brirorex.spear;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class ControllerScreen : Menu
{
	[SerializeField]
	private List<GameObject> m_controllerPC;
	[SerializeField]
	private List<GameObject> m_controllerSwitchJoyCon;
	[SerializeField]
	private List<GameObject> m_controllerSwitchPro;

    protected override void OnEnable()
    {
        base.OnEnable();
        string id = "";
        // Each of the three lists needs at least two entries, because indices 0 and 1 are hidden
        // on every opening.
        for (int i = 0; i < 2; i++)
        {
            m_controllerPC[i].SetActive(false);
            m_controllerSwitchJoyCon[i].SetActive(false);
            m_controllerSwitchPro[i].SetActive(false);
        }

        // The null check avoids reading hardwareTypeGuid when no joystick is assigned; id then
        // keeps its initial value.
        if (GameManager.Instance.m_playerRewired.controllers.GetController(Rewired.ControllerType.Joystick, 0) != null)
        {
            id = GameManager.Instance.m_playerRewired.controllers.GetController(Rewired.ControllerType.Joystick, 0).hardwareTypeGuid.ToString();
        }

        int language = 0;
        // The saved language index selects the entry, so it must be 0 or 1 here. With no saved
        // key, GetInt returns 0.
        language = PlayerPrefs.GetInt("Language");
        if (id == "cd9718bf-a87a-44bc-8716-60a0def28a9f")
        {
            m_controllerPC[language].SetActive(true);
        }
        else
        {
            m_controllerPC[language].SetActive(true);
        }
    }
}
