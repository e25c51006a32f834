/*
 * Asset holding a private serialized list of entries, each pairing a string ID with a SuspectSO
 * reference.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewRegistry", menuName = "Game/Registry")]
public class RegistrySO : ScriptableObject
{
    [SerializeField] private List<RegistrySuspectSO> registrySuspects;
}

[System.Serializable]
public class RegistrySuspectSO
{
    public string ID;
    public SuspectSO SuspectSO;
}
