/*
 * Holds serializable save data: clue and dossier entries, found clues and each character's
 * dialogue block number.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameState
{
    public List<ClueEntry> CluesData;
    public List<SuspectEntry> DossierData;
    public List<string> FoundClues;
    
    // Сохранение номера блока диалога у каждого персонажа.
    public List<string> CharacterDialogueNumberKeys;
    public List<int> CharacterDialogueNumberValues;
    /// <summary>
    /// This field is excluded from serialization; in the code shown only the constructor sets it,
    /// to an empty dictionary.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<string, int> CharacterDialogueBlockNumber; // Номер диалогового блока у персонажа.

    public GameState()
    {
        CluesData = new List<ClueEntry>();
        DossierData = new List<SuspectEntry>();
        FoundClues = new List<string>();
        CharacterDialogueNumberKeys = new List<string>();
        CharacterDialogueNumberValues = new List<int>();
        CharacterDialogueBlockNumber = new Dictionary<string, int>();
    }
}
