/*
 * Holds the persistent game state and the raw CSV tables as one singleton. Instance returns an
 * existing Game or builds one on a new persistent object. Awake loads every CSV text asset from
 * Resources, then restores GameState from PlayerPrefs JSON. Because JsonUtility does not serialize
 * dictionaries, the per-character dialogue block dictionary is flattened into parallel key and
 * value lists before saving and rebuilt from them after loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
    private static Game instance;
    private GameState gameState;
    
    private string saveKey = "GameSave";
    public string[] CluesDataFile { get; private set; }
    public string[] DossierDataFile { get; private set; }
    public string[] DialoguesDataFile { get; private set; }
    public string[] StatementsDataFile { get; private set; }
    public string[] VariancesDataFile { get; private set; }
    public string[] InterrogationsDataFile { get; private set; }
    public string[] ChargesDataFile { get; private set; }
    
    /// <summary>
    /// When a new component is added, Unity runs its Awake at once, so the data files and save are
    /// loaded before Instance returns. A Game found in the scene is not marked DontDestroyOnLoad
    /// here.
    /// </summary>
    public static Game Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Game>();
                if (instance == null)
                {
                    var go = new GameObject("GameInstance");
                    Debug.Log("Initialize GameInstance");
                    instance = go.AddComponent<Game>();
                    DontDestroyOnLoad(go);
                }
            }
            return instance;
        }
    }
    
    public GameState GameState => gameState;

    private void Awake()
    {
        LoadGame();
    }

    public void SaveGame()
    {
        // Must run before ToJson, or the saved lists would hold stale dictionary contents.
        GetListsFromDictionary();
        string json = JsonUtility.ToJson(gameState);
        PlayerPrefs.SetString(saveKey, json);
        PlayerPrefs.Save();
        Debug.Log("Game is saved");
    }

    public void LoadGame()
    {
        LoadAllDataFiles();
        if (PlayerPrefs.HasKey(saveKey))
        {
            string json = PlayerPrefs.GetString(saveKey);
            gameState = JsonUtility.FromJson<GameState>(json);       
            GetDictionaryFromLists();
            
            Debug.Log("Game is loaded.");
        }
        else
        {
            Debug.LogWarning("Save not found, create a new save.");
            gameState = new GameState();
        }
    }
    private void GetDictionaryFromLists()
    {
        // Pairs keys and values by index, so the two lists must have the same length, as
        // GetListsFromDictionary leaves them. A repeated key keeps its last value.
        for (int i = 0; i < gameState.CharacterDialogueNumberKeys.Count; i++)
        {
            string key = gameState.CharacterDialogueNumberKeys[i];
            int value = gameState.CharacterDialogueNumberValues[i];

            gameState.CharacterDialogueBlockNumber[key] = value;
        }
    }
    private void GetListsFromDictionary()
    {
        gameState.CharacterDialogueNumberKeys = new List<string>();
        gameState.CharacterDialogueNumberValues = new List<int>();


        foreach (var pair in gameState.CharacterDialogueBlockNumber)
        {
            gameState.CharacterDialogueNumberKeys.Add(pair.Key);
            gameState.CharacterDialogueNumberValues.Add(pair.Value);
        }
    }

    // Очистка сейва
    public void ResetSaves()
    {
        // Deletes every PlayerPrefs key, not just saveKey; the gameState in memory stays as it is
        // until LoadGame runs again.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    private void LoadAllDataFiles()
    {
        CluesDataFile = LoadDataFileCSV("Clues");
        DossierDataFile = LoadDataFileCSV("Dossier");
        DialoguesDataFile = LoadDataFileCSV("Dialogues");
        StatementsDataFile = LoadDataFileCSV("Statements");
        VariancesDataFile = LoadDataFileCSV("Variances");
        InterrogationsDataFile = LoadDataFileCSV("Interrogations");
        ChargesDataFile = LoadDataFileCSV("Charges");
    }

    private string[] LoadDataFileCSV(string fileName)
    {
        TextAsset dataFile = Resources.Load<TextAsset>(fileName);

        if (dataFile == null)
            Debug.LogError("CSV файл " + fileName + ".csv not found in folder Resources.");
        // Splits only on '\n', so rows from a CRLF file keep a trailing '\r', and a final newline
        // yields an empty last row.
        return dataFile.text.Split('\n');
    }
}
