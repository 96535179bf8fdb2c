/*
 * Keeps settings defaults in static fields that outlive scene loads. TryAdd leaves existing keys
 * untouched, so a later Start never overwrites a value that was already changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TempManager : MonoBehaviour
{
    public static bool hasStartGame = false;
    public static Dictionary<string, float> m_switchSaveData = new Dictionary<string, float>();
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        m_switchSaveData.TryAdd("Language", 0f);
        m_switchSaveData.TryAdd("Music", 1f);
        m_switchSaveData.TryAdd("Sound", 1f);
        m_switchSaveData.TryAdd("ShakeScreen", 0f);
        m_switchSaveData.TryAdd("Joy", 0f);

        
    }
}
