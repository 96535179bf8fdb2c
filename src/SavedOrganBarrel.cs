/*
 * Asset holding barrel organ state as plain public fields: wagon positions, patterns, the current
 * pattern, counts, an index, an action name and a time.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BarrelOrganSave", menuName = "GameDesign")]
public class SavedOrganBarrel : ScriptableObject
{
    public List<Vector3> m_wagons = new List<Vector3>();

    public PatternBarrelOrgan[] m_patterns;
    public PatternBarrelOrgan m_currPattern;
    public int m_numToSpawn;
    public int m_currentIndex;
    public string m_savedAction;
    public float time;
}
