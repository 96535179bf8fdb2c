using System.Collections.Generic;
using UnityEngine;

public class TempManager : MonoBehaviour
{
    public static bool hasStartGame = false;
    public static Dictionary<string, float> m_switchSaveData = new Dictionary<string, float>();
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        m_switchSaveData.Add("Language", 0f);
        m_switchSaveData.Add("Music", 1f);
        m_switchSaveData.Add("Sound", 1f);
        m_switchSaveData.Add("ShakeScreen", 0f);
        m_switchSaveData.Add("Joy", 0f);

        
    }
}
