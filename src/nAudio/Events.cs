namespace nAudio
{
    /// <summary>
    /// Indices of the character's sound events in the player's MultiSoundObjectEmitter. The other
    /// indices in use are 6 footstep, 7 jump, 8 land and 12 stab.
    /// </summary>
    public enum Events
    {
        SD_Perso_RebondJus = 9,
        SD_Perso_Gloup = 10
    }
}
