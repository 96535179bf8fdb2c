using System.Collections.Generic;
using UnityEngine;

public class TempManager : MonoBehaviour
{
    public static bool hasStartGame = false;
    public static Dictionary<string, float> m_switchSaveData = new Dictionary<string, float>();
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        m_switchSaveData["Language"] = 0f;
        m_switchSaveData["Music"] = 1f;
        m_switchSaveData["Sound"] = 1f;
        m_switchSaveData["ShakeScreen"] = 0f;
        m_switchSaveData["Joy"] = 0f;

        
    }
}
