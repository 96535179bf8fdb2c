/*
 * Editor-created asset listing each prefab and copy count that PoolManager preallocates.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PrefabPool", menuName = "PrefabPool/Prefab Pool Data", order = 1)]
public class PrefabPoolData : ScriptableObject
{
    [SerializeField] private List<PoolElementData> _prefabPool; public List<PoolElementData> PrefabPool { get { return _prefabPool; } }
}
