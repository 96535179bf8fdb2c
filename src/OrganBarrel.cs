/*
 * Runs a conveyor of wagons between two points, driven by a state delegate called each
 * FixedUpdate. Wagons spawn at the start point in patterns, each giving a wagon count, a gap
 * between wagons and a wait before the next, and the patterns cycle. Each wagon moves itself to
 * the end point and reports back so the barrel destroys it; resetList holds the live wagons so
 * Reset can clear them. State, including the mode by its method name, can be written to and
 * restored from organBarrelData. Pause toggles a freeze of the wagons, spawning and sound.
 */
using System.Collections.Generic;
using UnityEngine;
using com.brirorex.spear;
using UnityEngine.Events;

[System.Serializable]
public class PatternBarrelOrgan
{
    /// <summary>
    /// Wagons in one pattern, seconds between their spawns, and seconds to wait after the last one
    /// before the next pattern starts.
    /// </summary>
    public int numberOfWagons;
    public float timeBetweenWagons, timeBeforeNextPattern;
}

public class OrganBarrel : MonoBehaviour
{
    [SerializeField] private Transform m_startPoint,m_endPoint;
    [SerializeField] private LineRenderer m_lineRenderer;
    [SerializeField] private Transform m_prefabWagon;

    [SerializeField] private SavedOrganBarrel organBarrelData;

    [SerializeField] private PatternBarrelOrgan[] m_patterns;

    [SerializeField] private SpringShakeData m_springShakeDataCameraEndMovement;

    /// <summary>
    /// Pattern being spawned. During the wait it still holds the finished pattern, so
    /// timeBeforeNextPattern comes from that one.
    /// </summary>
    private PatternBarrelOrgan m_curentPattern;

    /// <summary>
    /// Wagons spawned so far in the current pattern.
    /// </summary>
    private int m_numToSpawn;

    private List<Transform> m_wagons = new List<Transform>();
    /// <summary>
    /// Live wagons spawned here, added on spawn and removed when they reach the end or on Reset.
    /// </summary>
    private List<Transform> resetList = new List<Transform>();

    private Transform m_currentWagon;

    /// <summary>
    /// Current mode, invoked every FixedUpdate; every path through Awake assigns it.
    /// </summary>
    private System.Action doAction;
    private float m_elapsedTime;

    private float m_timer;

    private int m_currentIndexPattern;

    private bool pause;

    /// <summary>
    /// Mode to return to after a pause, and the one GenerateSavedPosition records. It never holds
    /// the void or wait mode.
    /// </summary>
    private System.Action m_currAction;

    private float m_timeBeforeActivation;

    [SerializeField] private UnityEvent OnStart;
    public nAudio.SoundObjectEmitter soundObjectEmitter;

    private void Awake(){
        m_lineRenderer.SetPosition(0,m_startPoint.position);
        m_lineRenderer.SetPosition(1,m_endPoint.position);
        // Requires at least one pattern; the index is 0 here.
        m_curentPattern = m_patterns[m_currentIndexPattern];

        // Saved wagons mean a saved run. Counters, patterns and elapsed time are restored, and
        // each wagon is recreated at its saved position and hooked to OnEndPoint_Wagon.
        if(organBarrelData.m_wagons.Count != 0){
            m_patterns = organBarrelData.m_patterns;
            m_numToSpawn = organBarrelData.m_numToSpawn;
            m_curentPattern = organBarrelData.m_currPattern;
            m_currentIndexPattern = organBarrelData.m_currentIndex;
            m_elapsedTime = organBarrelData.time;

            foreach(Vector3 vector3 in organBarrelData.m_wagons)
            {
                Transform wagon = Instantiate(m_prefabWagon,transform);
                wagon.position = vector3;

                wagon.GetComponent<Wagon>().m_endpoint = m_endPoint;
                wagon.GetComponent<Wagon>().OnDestroyEvent += OnEndPoint_Wagon;
                resetList.Add(wagon);
            }

            // Matches the text MethodInfo.ToString gives for DoActionSpawn, as written by
            // GenerateSavedPosition. A run saved mid-spawn goes on spawning, unless its count was
            // already reached; then the pattern advances as in SetModeSpawn. Any other saved mode
            // resumes in the wait between patterns.
            if(organBarrelData.m_savedAction == "Void DoActionSpawn()")
            {
                if(m_numToSpawn >= m_curentPattern.numberOfWagons)
                {
                    m_numToSpawn = 0;
                    m_currentIndexPattern++;
                    if(m_currentIndexPattern >= m_patterns.Length)
                    {
                        m_currentIndexPattern = 0;
                    }
                    SetModeWaitForNextPattern();
                }
                else
                {
                    doAction = DoActionSpawn;
                }
            }
            else
            {
                doAction = DoActionWaitForNextPattern;
            }
        }
        else
        {
            // Fresh run: the first wagon spawns right away.
            SetModeSpawn();
        }
        pause = false;
        OnStart.Invoke();
    }

    /// <summary>
    /// Destroys every tracked wagon 0.1 seconds later, then restarts from pattern 0 or from the
    /// saved run by the same steps as Awake.
    /// </summary>
    public void Reset()
    {
        // Walks backwards so removing an entry does not skip the next.
        for(int i = resetList.Count - 1; i >= 0; i--)
        {
            Destroy(resetList[i].gameObject,0.1f);
            resetList.Remove(resetList[i]);
        }
        m_currentIndexPattern = 0;
        m_numToSpawn = 0;
        m_curentPattern = m_patterns[m_currentIndexPattern];
        m_elapsedTime = 0;

        if(organBarrelData.m_wagons.Count != 0){
            m_patterns = organBarrelData.m_patterns;
            m_numToSpawn = organBarrelData.m_numToSpawn;
            m_curentPattern = organBarrelData.m_currPattern;
            m_currentIndexPattern = organBarrelData.m_currentIndex;
            m_elapsedTime = organBarrelData.time;

            foreach(Vector3 vector3 in organBarrelData.m_wagons)
            {
                Transform wagon = Instantiate(m_prefabWagon,transform);
                wagon.position = vector3;

                wagon.GetComponent<Wagon>().m_endpoint = m_endPoint;

                resetList.Add(wagon);

                wagon.GetComponent<Wagon>().OnDestroyEvent += OnEndPoint_Wagon;
            }

            if(organBarrelData.m_savedAction == "Void DoActionSpawn()")
            {
                if(m_numToSpawn >= m_curentPattern.numberOfWagons)
                {
                    m_numToSpawn = 0;
                    m_currentIndexPattern++;
                    if(m_currentIndexPattern >= m_patterns.Length)
                    {
                        m_currentIndexPattern = 0;
                    }
                    SetModeWaitForNextPattern();
                }
                else
                {
                    doAction = DoActionSpawn;
                }
            }
            else
            {
                doAction = DoActionWaitForNextPattern;
            }
        }
        else
        {
            SetModeSpawn();
        }
        pause = false;
        OnStart.Invoke();
    }

    void OnEndPoint_Wagon(Transform wagon){
        // Unsubscribes first because the wagon keeps raising its event every physics step at the
        // end point until the delayed Destroy removes it. Unsubscribing stops those repeats.
        wagon.GetComponent<Wagon>().OnDestroyEvent -= OnEndPoint_Wagon;
        resetList.Remove(wagon);
        Destroy(wagon.gameObject,0.1f);
    }

    /// <summary>
    /// Stops spawning at once; after the given seconds it shakes the camera and pauses, and wagons
    /// keep moving until then. The running mode is remembered unless it is already the void or wait
    /// mode, so a second call only changes the target time.
    /// </summary>
    public void WaitXSeconds(float seconds)
    {
        m_timeBeforeActivation = seconds;
        if(doAction != DoActionVoid && doAction != DoActionWaitXSeconds)
        {
            m_currAction = doAction;
        }
        doAction = DoActionWaitXSeconds;
    }

    private void DoActionWaitXSeconds()
    {
        m_timer += Time.deltaTime;
        // m_timer is kept apart from m_elapsedTime, so the spawn timing is not lost while waiting.
        if(m_timer >= m_timeBeforeActivation)
        {
            m_timer = 0;
            if(m_springShakeDataCameraEndMovement != null)
            {
                EffectManager.Instance.ShakeManager.m_springShake.InitShake(null);
                EffectManager.Instance.ShakeManager.m_springShake.SetData(m_springShakeDataCameraEndMovement);
                EffectManager.Instance.ShakeManager.SpringShake();
            }
            // The mode here is the wait, so Pause keeps the remembered mode and, if not already
            // paused, freezes everything. The next Pause resumes it.
            Pause();
        }
    }

    public void SetModeVoid()
    {
        doAction = DoActionVoid;  
    }

    private void DoActionVoid(){}

    public void SetModeSpawn()
    {
        m_elapsedTime = 0;

        // Loads the pattern for the current index, which the previous completion may have
        // advanced.
        m_curentPattern = m_patterns[m_currentIndexPattern];

        Transform wagon = Instantiate(m_prefabWagon,transform);
        wagon.position = m_startPoint.position;
        wagon.GetComponent<Wagon>().m_endpoint = m_endPoint;

        resetList.Add(wagon);

        wagon.GetComponent<Wagon>().OnDestroyEvent += OnEndPoint_Wagon;

        // Example with numberOfWagons 3: spawns at 0, gap, gap give counts 1, 2, 3. The third
        // resets the count, moves to the next pattern (wrapping to 0 past the last) and starts the
        // wait. A count of 1 or less goes to the wait after every wagon.
        m_numToSpawn++;
        if(m_numToSpawn >= m_curentPattern.numberOfWagons)
        {
            m_numToSpawn = 0;
            m_currentIndexPattern++;
            if(m_currentIndexPattern >= m_patterns.Length)
            {
                m_currentIndexPattern = 0;
            }
            SetModeWaitForNextPattern();
        }
        else
        {
            doAction = DoActionSpawn;
        }
    }

    private void DoActionSpawn()
    {
        m_elapsedTime += Time.deltaTime;

        // Spawns the next wagon once timeBetweenWagons has passed; SetModeSpawn then restarts the
        // clock.
        if(m_elapsedTime >= m_curentPattern.timeBetweenWagons)
        {
            Transform wagon = m_currentWagon;
            m_wagons.Remove(m_currentWagon);
            m_wagons.Add(wagon);
            SetModeSpawn();
        }
    }

    private void SetModeWaitForNextPattern()
    {
        m_elapsedTime = 0;
        doAction = DoActionWaitForNextPattern;
    }

    private void DoActionWaitForNextPattern()
    {
        m_elapsedTime += Time.deltaTime;

        // After the wait, the next pattern's first wagon spawns at once.
        if(m_elapsedTime >= m_curentPattern.timeBeforeNextPattern)
        {
            m_elapsedTime = 0;
            SetModeSpawn();
        }
    }

    /// <summary>
    /// Toggles: the first call freezes and the next resumes. Only direct children with a Wagon are
    /// disabled, which stops their movement and, through their enabled check, their pull on the
    /// player.
    /// </summary>
    public void Pause()
    {
        // Remembers the running mode before switching to void, so resuming restores it.
        if(doAction != DoActionVoid && doAction != DoActionWaitXSeconds)
        {
            m_currAction = doAction;
        }
        if(!pause)
        {
            pause = true;
            SetModeVoid();
            foreach (Transform child in transform)
            {
                if(child.GetComponent<Wagon>() != null)
                {
                    child.GetComponent<Wagon>().enabled = false;
                }
            }
            if(soundObjectEmitter)
            {
                soundObjectEmitter.Pause();
            }
        }
        else
        {
            pause = false;
            foreach (Transform child in transform)
            {
                if(child.GetComponent<Wagon>() != null)
                {
                    child.GetComponent<Wagon>().enabled = true;
                }
            }
            // Resumes the mode saved before the pause, such as spawning or the wait between
            // patterns.
            doAction = m_currAction;
            if(soundObjectEmitter)
            {
                soundObjectEmitter.UnPause();
            }
        }
    }

    public void GenerateSavedPosition()
    {
        // Stores the remembered mode, not doAction, by its method text; Awake and Reset compare it
        // against DoActionSpawn.
        organBarrelData.m_savedAction = m_currAction.Method.ToString();
        organBarrelData.time = m_elapsedTime;
        organBarrelData.m_patterns = m_patterns;
        organBarrelData.m_numToSpawn = m_numToSpawn;
        organBarrelData.m_currPattern = m_curentPattern;
        organBarrelData.m_currentIndex = m_currentIndexPattern;

        organBarrelData.m_wagons.Clear();

        // Saves the positions of direct children carrying a Wagon.
        foreach (Transform child in transform)
        {
            if(child.GetComponent<Wagon>() != null)
            {
                organBarrelData.m_wagons.Add(child.position);
            }
        }
    }

    /// <summary>
    /// Emptying the saved wagons makes the next Awake or Reset start a fresh run.
    /// </summary>
    public void Clean()
    {
        organBarrelData.m_savedAction = "";
        organBarrelData.m_wagons.Clear();
    }

    private void FixedUpdate(){
        doAction();
    }
}
