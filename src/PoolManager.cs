/*
 * Preallocates inactive copies of the prefabs listed in a PrefabPoolData asset and hands them out
 * again, keyed by prefab name. Awake registers the first manager as the shared instance and builds
 * one queue per prefab. The Reuse methods find a queue through the string form of an
 * E_PoolObjectName, then activate and place the next object; the Dispose variants also arm its
 * PoolObject timer, which later deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PoolElementData
{
    [SerializeField] private GameObject _prefab; public GameObject Prefab { get { return _prefab; } }
    [SerializeField] private int _nbElement; public int NbElement { get { return _nbElement; } }
}


public class PoolManager : MonoBehaviour
{
    [SerializeField] private PrefabPoolData m_listPrefabPool;
    private static PoolManager _instance; public static PoolManager Instance { get { return _instance; } }

    private Dictionary<string, Queue<GameObject>> m_dictionaryPooling = new Dictionary<string, Queue<GameObject>>();

    public int ParticuleSystem { get; private set; }
    void Awake()
    {
        // A second manager destroys its own GameObject before building a pool, so only the first
        // manager's pool exists.
        if (_instance)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;

        CreatePool();
    }

    /// <summary>
    /// Queue keys are prefab names and must match the E_PoolObjectName names used to fetch; two
    /// entries with the same prefab name share a key, and the later queue replaces the earlier one.
    /// </summary>
    private void CreatePool()
    {
        for (int i = 0; i < m_listPrefabPool.PrefabPool.Count; i++)
        {
            string nameObject = m_listPrefabPool.PrefabPool[i].Prefab.name;
            m_dictionaryPooling[nameObject] = new Queue<GameObject>();
            for (int j = 0; j < m_listPrefabPool.PrefabPool[i].NbElement; j++)
            {
                GameObject go = Instantiate(m_listPrefabPool.PrefabPool[i].Prefab);
                go.SetActive(false);
                m_dictionaryPooling[nameObject].Enqueue(go);
            }
        }
    }

    /// <summary>
    /// Cycles the queue instead of draining it: with 3 copies, the fourth request returns the first
    /// copy again, active or not. A name with no queue returns null; a queue built with NbElement 0
    /// makes Dequeue throw InvalidOperationException.
    /// </summary>
    public GameObject ReuseObject(E_PoolObjectName prefabType, Vector3 position, Quaternion rotation)
    {
        string nameType = prefabType.ToString();
        if (m_dictionaryPooling.ContainsKey(nameType))
        {
            GameObject go = m_dictionaryPooling[nameType].Dequeue();
            m_dictionaryPooling[nameType].Enqueue(go);
            go.SetActive(true);
            go.transform.position = position;
            go.transform.rotation = rotation;
            return go;
        }
        return null;
    }
    public GameObject ReuseAndDisposeObject(E_PoolObjectName prefabType, Vector3 position, Quaternion rotation, float duration = 0)
    {
        GameObject go = ReuseObject(prefabType, position, rotation);
        go.GetComponent<PoolObject>().InitDispose(duration);
        return go;
    }

    public GameObject ReuseAndDisposeParticule(E_PoolObjectName prefabType, Vector3 position, Quaternion rotation)
    {
        GameObject go = ReuseObject(prefabType,position, rotation);
        // The lifetime is the main duration of the ParticleSystem on the object's root.
        go.GetComponent<PoolObject>().InitDispose(go.GetComponent<ParticleSystem>().main.duration);
        return go;
    }
    public GameObject ReuseAndDisposeParticule(E_PoolObjectName prefabType, Vector3 position, Vector3 orientationTransformForward)
    {
        GameObject go = ReuseObject(prefabType, position, Quaternion.identity);
        // This overload turns the object so its up axis points along the given vector, instead of
        // taking a rotation.
        go.transform.up = orientationTransformForward;
        go.GetComponent<PoolObject>().InitDispose(go.GetComponent<ParticleSystem>().main.duration);
        return go;
    }
    public GameObject ReuseAndDisposeAnimatorAnim(E_PoolObjectName prefabType, int triggerHashNameAnimator, Vector3 position, Quaternion rotation)
    {
        GameObject go = ReuseObject(prefabType, position, rotation);
        go.GetComponent<Animator>().SetTrigger(triggerHashNameAnimator);
        // Animator variants give each object a fixed lifetime of one second.
        go.GetComponent<PoolObject>().InitDispose(1f);
        return go;
    }
    public GameObject ReuseAndDisposeAnimatorAnim(E_PoolObjectName prefabType, int triggerHashNameAnimator, Vector3 position, Vector3 orientationTransformForward)
    {
        GameObject go = ReuseObject(prefabType, position, Quaternion.identity);
        go.transform.up = orientationTransformForward;
        go.GetComponent<Animator>().SetTrigger(triggerHashNameAnimator);
        go.GetComponent<PoolObject>().InitDispose(1f);
        return go;
    }


    void OnDestroy()
    {
        // Only the registered manager clears the static, so a duplicate destroyed in Awake leaves
        // the live one in place.
        if (this == _instance)
        {
            _instance = null;
        }
    }
}
