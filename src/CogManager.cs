using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CogManager contain each type Cog and she is on the PlayerCharacter
/// </summary>
public class CogManager : MonoBehaviour
{
    #region Fields

    [SerializeField] public List<CogTypeData> m_data = new List<CogTypeData>();

    #endregion
}
