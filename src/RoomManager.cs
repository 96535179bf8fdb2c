/*
 * Tracks the current room and level and decides which rooms are shown. InitFirstRoom gathers every
 * Room under the grid, clips around the current room set in the Inspector, runs that room's
 * SetRoom with forceReset and activates level 0. ClipRoom keeps the current room and its next
 * rooms visible and hides all other gathered rooms. NextLevel and SwitchLevel keep one level of
 * m_listLevels active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;


/// <summary>
/// RoomManager know CurrentRoom for clip Room
/// </summary>
public class RoomManager : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Only GetAllRooms fills this list, and it appends without clearing.
    /// </summary>
    private List<Room> _roomsList = new List<Room>();
    [SerializeField] private Transform m_gridTransform;

    [SerializeField] public Room m_currentRoom;

    [SerializeField] private List<Transform> m_listLevels = new List<Transform>();

    public Transform m_currentLevel;
    public int m_IndexLevel;

    [SerializeField] public List<Interactable> m_listShadowTriggers= new List<Interactable>();

    #endregion

    #region Getters/Setters
    public List<Room> RoomsList { get { return _roomsList; } }

    #endregion

    #region Singleton
    private static RoomManager _instance;
    public static RoomManager Instance
    {
        get { return _instance; }
    }
    /// <summary>
    /// A duplicate RoomManager destroys itself before claiming the slot, so the first instance is
    /// kept.
    /// </summary>
    private void Awake()
    {
        if (_instance)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }
    #endregion

    public void InitFirstRoom()
    {
        // Rooms must be gathered first, because ClipRoom hides only rooms found in _roomsList.
        GetAllRooms();

        ClipRoom();

        m_currentRoom.SetRoom(true);
        // With a single argument this call binds to SwitchLevel(int), not to the overload with the
        // optional flag, so level 0 is also reset through its LevelResetter.
        SwitchLevel(0);
    }
    private void OnDestroy()
    {
        if (this == _instance)
        {
            _instance = null;
        }
    }

    // Getter all Room on the scene
    private void GetAllRooms()
    {
        foreach (Room room in m_gridTransform.GetComponentsInChildren<Room>())
        {
            _roomsList.Add(room);
        }
    }


    // This static list is used to optimize ClipRoom update performance
    static List<Room> m_roomToClip = new List<Room>();

    // Clip rooms and disable not currentRoom and nextRoom
    public void ClipRoom()
    {
       
        m_roomToClip.Clear();
        m_roomToClip.Add(m_currentRoom);
        // A next room with no Room component adds null, which the show loop below skips.
        for (int i = 0; i < m_currentRoom.NextRooms.Count; i++)
        {
            m_roomToClip.Add(m_currentRoom.NextRooms[i].GetComponent<Room>());
        }
        
        bool clipping;
        Room room;
        for (int i = 0; i < _roomsList.Count; i++)
        {
            room = _roomsList[i];
            clipping = true;
            
            for (int j = 0; j < m_roomToClip.Count; j++)
            {
                if (room == m_roomToClip[j])
                    clipping = false;
            }

            if(clipping)
            {
                room.ContainerGraphicVisual.gameObject.SetActive(false);

                if (room.Container3D != null)
                    room.Container3D.SetActive(false);

                room.OnRoomToUnClipUnityEvent?.Invoke();
            }
        }
        // Only the current room's 3D container is switched on here. The next rooms have their
        // graphics shown, but their 3D containers are left as they were.
        if (m_currentRoom.Container3D != null)
            m_currentRoom.Container3D.SetActive(true);

        // Showing runs after hiding, and it fires the clip event on each listed room on every
        // call.
        for (int i = 0; i < m_roomToClip.Count; i++)
        {
            room = m_roomToClip[i];

            if(room != null)
            {
                room.ContainerGraphicVisual.gameObject.SetActive(true);

                room.OnRoomToClipUnityEvent?.Invoke();
            }
        }

      
    }
 
    // Use for next level ( teleporter)
    public void NextLevel()
    {
        // For example, with three levels and the current one at index 1, level 1 is hidden and
        // level 2 is shown. At index 2 nothing changes.
        m_IndexLevel = m_listLevels.IndexOf(m_currentLevel);
        if (m_IndexLevel + 1 < m_listLevels.Count && m_listLevels[m_IndexLevel+1] != null)
        {
            m_listLevels[m_IndexLevel].gameObject.SetActive(false);
            m_IndexLevel++;
            m_listLevels[m_IndexLevel].gameObject.SetActive(true);
            m_currentLevel = m_listLevels[m_IndexLevel];
        }
    }
    

    // Use for respawn switchLevel/Setset Room only ( ldbrick)
    public void SwitchLevel(int levelToForce ,bool resetLevel = false)
    {
        foreach (Transform level in m_listLevels)
        {
            level.gameObject.SetActive(false);
        }

        // Every level is hidden first, so only the chosen level stays active. The index must be
        // within m_listLevels.
        m_listLevels[levelToForce].gameObject.SetActive(true);

        if (resetLevel)
            m_listLevels[levelToForce].GetComponent<LevelResetter>().ResetElement();


        // Level index 2 sets the player's respawn facing to -1; every other level sets it to 1.
        if (levelToForce==2)
        {
            GameManager.Instance.Player.SetFacingRespawn(-1);
        }
        else
        {
            GameManager.Instance.Player.SetFacingRespawn(1);
        }
    }
    public void SwitchLevel(int levelToForce)
    {
        // Unlike the two-argument overload, this one always calls ResetElement, so the level must
        // have a LevelResetter.
        Debug.Log("WRONG SWITCHLEVEL");
        foreach (Transform level in m_listLevels)
        {
            level.gameObject.SetActive(false);
        }

        m_listLevels[levelToForce].gameObject.SetActive(true);

      m_listLevels[levelToForce].GetComponent<LevelResetter>().ResetElement();

        if (levelToForce == 2)
        {
            GameManager.Instance.Player.SetFacingRespawn(-1);
        }
        else
        {
            GameManager.Instance.Player.SetFacingRespawn(1);
        }
    }
}
