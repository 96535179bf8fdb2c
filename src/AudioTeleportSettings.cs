/*
 * Switches the soundscape when the player is sent to one of three levels. TelportLevel clears the
 * audio manager's triggerLock and picks a level by index 0 to 2; any other index only clears the
 * lock. Each level method stops all music except its own pair and starts that pair on given
 * transforms. It also keeps or restarts its ambience, resets global parameters and gives the
 * player that level's violin sounds. The lists are read by position, so soundObjects needs at
 * least seven entries and ambiances at least thirteen.
 */
using System.Collections.Generic;
using UnityEngine;
using nAudio;

public class AudioTeleportSettings : MonoBehaviour
{
    #region Public
    public SoundObject playViolin1;
    public SoundObject playViolin2;
    public SoundObject playViolin3;
    public SoundObject playViolinConverto1;
    public SoundObject playViolinConverto2;
    public SoundObject playViolinConverto3;

    /// <summary>
    /// Optional: level 2 sets it to 0, level 3 sets it to 1, and level 1 leaves it unchanged.
    /// </summary>
    public SoundGlobalParameter m_phaseEndParameter;

    public Transform TutoMusic;

    public Transform InterludeMusic;
    public Transform MainFullMusic;
    public Transform HubAsleepMusic;
    public Transform ConcertoMusic;
    public Transform HUBAwakeMusic;

    public Transform ambianceLevel1;
    public Transform ambianceLevel2;
    public Transform ambianceLevel3;

    public SoundGlobalParameter spcialisation;
    public SoundGlobalParameter roomSize;

    public SoundGlobalParameter violinParameter1;
    public SoundGlobalParameter violinParameter2;
    public SoundGlobalParameter violinParameter3;

    public SoundGlobalParameter DoorProgretion;

    public SoundGlobalParameter SoundGlobalParameter;

    #endregion

    #region Prop

    /// <summary>
    /// Music is picked by index: level 1 uses 6 and 2, level 2 uses 3 and 0, and level 3 uses 4 and
    /// 1. All other entries are only ever stopped.
    /// </summary>
    public List<SoundObject> soundObjects = new List<SoundObject>();
    /// <summary>
    /// Ambiences are picked by index: 5, 8 and 12 belong to levels 1, 2 and 3, and the rest are
    /// only stopped.
    /// </summary>
    public List<SoundObject> ambiances = new List<SoundObject>();
    #endregion

    #region Methodes
    public void TelportLevel(int index)
    {
        AudioManager.Instance.triggerLock = false;

        if (index == 0)
        {
            TelportLevel1();
        }
        else if (index == 1)
        {
            TelportLevel2();
        }
        else if (index == 2)
        {
            TelportLevel3();
        }
    }
    public void TelportLevel1()
    {
        for (int i = 0; i < soundObjects.Count; i++)
        {
            // && binds tighter than ||, so entry 6 is always stopped at once, while entry 2 is
            // stopped only when it is not playing. A playing entry 2 matches neither branch and
            // keeps running.
            if (soundObjects[6] == soundObjects[i] || soundObjects[2] == soundObjects[i] && !soundObjects[i].IsPlaying)
            {
                soundObjects[i].Stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                // Unpausing after the stop leaves no entry paused from an earlier state.
                soundObjects[i].UnPause();
            }
            else if (soundObjects[6] != soundObjects[i] && soundObjects[2] != soundObjects[i])
            {
                // Other music uses Stop's default mode here, while levels 2 and 3 stop everything
                // immediately.
                soundObjects[i].Stop();
                soundObjects[i].UnPause();
            }
        }
        // Level 1 sets spcialisation to 1 and clears all three violin parameters and the door
        // progress.
        spcialisation.SetParameter(1);
        violinParameter1.SetParameter(0);
        violinParameter2.SetParameter(0);
        violinParameter3.SetParameter(0);
        DoorProgretion.SetParameter(0);
        if (SoundGlobalParameter)
        {
            SoundGlobalParameter.SetParameter(0);
        }

        soundObjects[6].PlayOnce(TutoMusic);
        soundObjects[2].Play(HubAsleepMusic);
        soundObjects[2].Position = HubAsleepMusic.position;
        soundObjects[6].UnPause();
        soundObjects[2].UnPause();

        // If the level's ambience is already running, it is kept and only the others stop;
        // otherwise all ambiences stop and it starts at ambianceLevel1.
        if (ambiances[5].IsPlaying)
        {
            StopAllAmbiance(ambiances[5]);
        }
        else
        {
            StopAllAmbiance();
            ambiances[5].PlayOnce(ambianceLevel1);
        }
        ambiances[5].UnPause();

        // Unlocks the violin and gives the player this level's violin and concerto sounds.
        GameManager.Instance.Player.LockViolin = false;
        GameManager.Instance.Player.play_violin = playViolin1;
        GameManager.Instance.Player.play_violinConcerto = playViolinConverto1;
    }

    public void TelportLevel2()
    {
        for (int i = 0; i < soundObjects.Count; i++)
        {
            // Same matching as level 1, with entries 0 and 3: entry 0 is always stopped and
            // restarted, a playing entry 3 keeps running, and all others stop immediately.
            if (soundObjects[0] == soundObjects[i] || soundObjects[3] == soundObjects[i] && !soundObjects[i].IsPlaying)
            {
                soundObjects[i].Stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                soundObjects[i].UnPause();
            }
            else if (soundObjects[0] != soundObjects[i] && soundObjects[3] != soundObjects[i])
            {
                soundObjects[i].Stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                soundObjects[i].UnPause();
            }
        }
        // Only violin parameters 2 and 3 are reset; violinParameter1 keeps its value, unlike on
        // level 1.
        violinParameter2.SetParameter(0);
        violinParameter3.SetParameter(0);
        if (m_phaseEndParameter)
        {
            m_phaseEndParameter.SetParameter(0);
        }
        soundObjects[3].PlayOnce(MainFullMusic);
        soundObjects[0].PlayOnce(ConcertoMusic);
        soundObjects[3].UnPause();
        soundObjects[0].UnPause();

        if (ambiances[8].IsPlaying)
        {
            StopAllAmbiance(ambiances[8]);
        }
        else
        {
            StopAllAmbiance();
            ambiances[8].PlayOnce(ambianceLevel2);
        }
        ambiances[8].UnPause();

        GameManager.Instance.Player.LockViolin = false;
        GameManager.Instance.Player.play_violin = playViolin2;
        GameManager.Instance.Player.play_violinConcerto = playViolinConverto2;

        if (SoundGlobalParameter)
        {
            SoundGlobalParameter.SetParameter(0);
        }
    }

    public void TelportLevel3()
    {
        for (int i = 0; i < soundObjects.Count; i++)
        {
            // Same pattern with entries 1 and 4: entry 1 always restarts, and a playing entry 4 is
            // left running.
            if (soundObjects[1] == soundObjects[i] || soundObjects[4] == soundObjects[i] && !soundObjects[i].IsPlaying)
            {
                soundObjects[i].Stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                soundObjects[i].UnPause();
            }
            else if (soundObjects[1] != soundObjects[i] && soundObjects[4] != soundObjects[i])
            {
                soundObjects[i].Stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                soundObjects[i].UnPause();
            }
        }

        if (m_phaseEndParameter)
        {
            m_phaseEndParameter.SetParameter(1);
        }
        // Only violinParameter3 is reset here; parameters 1 and 2 keep their values.
        violinParameter3.SetParameter(0);
        if (SoundGlobalParameter)
        {
            SoundGlobalParameter.SetParameter(0);
        }

        soundObjects[4].PlayOnce(MainFullMusic);
        soundObjects[1].PlayOnce(HUBAwakeMusic);
        soundObjects[4].UnPause();
        soundObjects[1].UnPause();

        if (ambiances[12].IsPlaying)
        {
            StopAllAmbiance(ambiances[12]);
        }
        else
        {
            StopAllAmbiance();
            ambiances[12].PlayOnce(ambianceLevel3);
        }
        ambiances[12].UnPause();

        GameManager.Instance.Player.LockViolin = false;
        GameManager.Instance.Player.play_violin = playViolin3;
        GameManager.Instance.Player.play_violinConcerto = playViolinConverto3;
    }

    /// <summary>
    /// Silences all music and ambience and returns the violin sounds to level 1's, without touching
    /// global parameters or starting anything.
    /// </summary>
    public void Restart()
    {
        StopAllMusic();
        StopAllAmbiance();

        GameManager.Instance.Player.LockViolin = false;
        GameManager.Instance.Player.play_violin = playViolin1;
        GameManager.Instance.Player.play_violinConcerto = playViolinConverto1;
    }

    /// <summary>
    /// Stops every music entry immediately except exeption; with the default null, every entry
    /// stops.
    /// </summary>
    public void StopAllMusic(SoundObject exeption = null)
    {
        for (int i = 0; i < soundObjects.Count; i++)
        {
            if (!(exeption == soundObjects[i]))
            {
                soundObjects[i].Stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                soundObjects[i].UnPause();
            }
        }
    }

    /// <summary>
    /// Works the same way for ambiences; the level methods pass their own ambience here to keep it
    /// playing.
    /// </summary>
    public void StopAllAmbiance(SoundObject exeption = null)
    {
        for (int i = 0; i < ambiances.Count; i++)
        {
            if (!(ambiances[i] == exeption))
            {
                ambiances[i].Stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                ambiances[i].UnPause();
            }
        }
    }
    #endregion
}
