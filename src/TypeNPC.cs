using UnityEngine;

/// <summary>
/// Type NPC - Used in animator "Idle", "Run", "Walk", "Piano"
/// </summary>
[System.Serializable]
public enum TypeNPC
{
   Asleep,
   Idle,
   Run,
   Walk,
   Piano ,
   Hello,
   Happy,
   AsleepHead,
   IdleBack
}
