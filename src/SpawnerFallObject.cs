/*
 * Spawns pooled falling objects from a rotating list of patterns. Start takes the first pattern
 * and idles. A call to SetModeSpawn spawns one object at once, then one more every
 * m_timeBeforeSpawn until the pattern's m_numToSpawn is reached. The pattern then moves to the end
 * of the list, and the spawner waits the next pattern's m_timeBetweenPattern before starting it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PatternFallObject
{
    public Sprite m_sprite;
    public int m_numToSpawn;
    public Vector2 m_speed;
    public Vector2 m_speedRotation;
    public float m_timeBeforeSpawn;
    public float m_timeBetweenPattern;
    public E_SortingLayerName m_sortingLayer;
    public int m_sortingOrder;
    public Color m_color;
}

public class SpawnerFallObject : BehaviourBricks
{
    [SerializeField] private List<PatternFallObject> m_patterns = new List<PatternFallObject>();
    private Action doAction;
    private float m_elapsedTime;
    private GameObject m_grelot;
    private PatternFallObject m_currentPattern;
    private int indexSpawn;

    [SerializeField] private float m_offsetY = 0;
    private void Start()
    {
        // m_patterns must hold at least one entry, or this throws.
        m_currentPattern = m_patterns[0];
        SetModeVoid();
    }
    void Update()
    {
        doAction();
    }
    private void SetModeVoid()
    {
        doAction = DoActionVoid;
    }

    private void DoActionVoid()
    {
    }
    public void SetModeSpawn()
    {
        float speed = UnityEngine.Random.Range(m_currentPattern.m_speed.x, m_currentPattern.m_speed.y);
        float speedRotation = UnityEngine.Random.Range(m_currentPattern.m_speedRotation.x, m_currentPattern.m_speedRotation.y);

        m_grelot = PoolManager.Instance.ReuseObject(E_PoolObjectName.FallingGrelots, transform.position, Quaternion.identity);
        SpriteRenderer sprite = m_grelot.GetComponent<SpriteRenderer>();
        sprite.sprite = m_currentPattern.m_sprite;
        sprite.color = m_currentPattern.m_color;
        sprite.sortingOrder = m_currentPattern.m_sortingOrder;
        // The enum name is used as the sorting layer name, so each enum value must match a layer
        // name.
        sprite.sortingLayerName = m_currentPattern.m_sortingLayer.ToString();

        m_grelot.GetComponent<FallingGrelots>().Init(roomContainer, speed, speedRotation, m_offsetY);

        indexSpawn++;

        // Example: with m_numToSpawn 3 and m_timeBeforeSpawn 0.5, objects come at 0, 0.5 and 1
        // second. A count of 1 or less ends the pattern after its first object.
        if (indexSpawn >= m_currentPattern.m_numToSpawn)
        {
            m_patterns.RemoveAt(0);
            m_patterns.Add(m_currentPattern);
            indexSpawn = 0;

            // The wait uses the new current pattern's m_timeBetweenPattern, not the one from the
            // pattern just finished.
            m_currentPattern = m_patterns[0];
            SetModeWaitNextPattern();
        }
        else
        {
            doAction = DoActionSpawn;
        }
    }

    private void DoActionSpawn()
    {
        m_elapsedTime += Time.deltaTime;

        if (m_elapsedTime >= m_currentPattern.m_timeBeforeSpawn)
        {
            m_elapsedTime = 0;
            SetModeSpawn();
        }
    }

    private void SetModeWaitNextPattern()
    {
        doAction = DoActionWaitNextPattern;
    }
    private void DoActionWaitNextPattern()
    {
        m_elapsedTime += Time.deltaTime;

        if (m_elapsedTime >= m_currentPattern.m_timeBetweenPattern)
        {
            m_elapsedTime = 0;
            SetModeSpawn();
        }
    }
}
