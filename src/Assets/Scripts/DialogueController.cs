using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DialogueController : MonoBehaviour
{
    [SerializeField]
    private DialogueUI dialogueUI;

    private Character currentCharacter;
    private DialogueBlock currentDialogueBlock;
    private int currentDialogueLineNumber;
    private Sprite playerSprite;
    private Sprite characterSprite;

    public Action OnAskAboutClue;
    public Action OnAskAboutSuspect;

    public Character CurrentCharacter => currentCharacter;
    private Dictionary<string, int> characterDialogueBlockNumber => Game.Instance.GameState.CharacterDialogueBlockNumber;
    private CluesController cluesController => GameScene.Instance.CluesController;
    private DossierController dossierController => GameScene.Instance.DossierController;
    private InterrogationController interrogationController => GameScene.Instance.InterrogationController;

    private SceneUI sceneUI => GameScene.Instance.SceneUI;

    public bool IsDialogueOpen;

    private void Awake()
    {
        dialogueUI.OnNextDialogueLineRequested += HandleNextDialogueLineRequested;
        dialogueUI.OnAnswerButtonClicked += HandleAnswerButtonClicked;
        dialogueUI.OnClosingButtonClicked += EndSpeech;
        dialogueUI.OnAskAboutClueButtonClicked += HandleAskAboutClue;
        dialogueUI.OnAskAboutSuspectButtonClicked += HandleAskAboutSuspect;
        dialogueUI.OnInterrogationButtonClicked += StartInterrogation;
    }

    private void Start()
    {
        IsDialogueOpen = false;
        dialogueUI.HideUI();
    }
    private void OnDestroy()
    {
        dialogueUI.OnNextDialogueLineRequested -= HandleNextDialogueLineRequested;
        dialogueUI.OnAnswerButtonClicked -= HandleAnswerButtonClicked;
        dialogueUI.OnClosingButtonClicked -= EndSpeech;
        dialogueUI.OnAskAboutClueButtonClicked -= HandleAskAboutClue;
        dialogueUI.OnAskAboutSuspectButtonClicked -= HandleAskAboutSuspect;
        dialogueUI.OnInterrogationButtonClicked -= StartInterrogation;
    }

    public bool StartDialogueWithCharacter(Character character)
    {
        var characterDialogueBlockKey = CreateDialogueBlockKey(character.Key, characterDialogueBlockNumber[character.Key]);

        currentDialogueBlock = GetDialogueBlockInfoByKey(characterDialogueBlockKey);

        if (currentDialogueBlock == null)
            return false;

        IsDialogueOpen = true;
        sceneUI.Hide(); // Скрывает кнопки сцена, Досье и Улики
        currentCharacter = character;
        currentDialogueLineNumber = 0;

        dialogueUI.ShowUI();

        playerSprite = Resources.Load<Sprite>("DialogueSprites/Dan");
        characterSprite = Resources.Load<Sprite>("DialogueSprites/" + character.Key);

        var dossierEntry = dossierController.GetEntryByKey(character.Key);
        dialogueUI.SetInterrogationButtonImage(dossierEntry.IsInterrogationAvailable);

        HandleNextDialogueLineRequested();

        return true;
    }

    public bool ShowDialogue(string dialogueKey)
    {
        currentDialogueBlock = GetDialogueBlockInfoByKey(dialogueKey);
        if (currentDialogueBlock == null)
            return false;
        
        currentDialogueLineNumber = 0;
        HandleNextDialogueLineRequested();
        return true;
    }

    private bool ShowNextDialogue(Character character)
    {
        var characterDialogueBlockKey = CreateDialogueBlockKey(character.Key, characterDialogueBlockNumber[character.Key]);
#if UNITY_EDITOR
        Debug.Log($"New Dialogue: {characterDialogueBlockKey}");
#endif
        return ShowDialogue(characterDialogueBlockKey);
    }

    public void HandleNextDialogueLineRequested()
    {
        if (currentDialogueBlock == null || currentDialogueLineNumber < 0)
        {
            EndSpeech();
            return;
        }

        if (currentDialogueLineNumber < currentDialogueBlock.DialogueBlockLines.Count)
            ShowNextDialogueLine();
        else if (currentDialogueLineNumber == currentDialogueBlock.DialogueBlockLines.Count)
        {
            if (currentDialogueBlock.HasAnswers)
                ShowAnswers();
            else
                EndDialogue();
        }
    }

    private void ShowNextDialogueLine()
    {
        var dialogueBlockLine = currentDialogueBlock.DialogueBlockLines[currentDialogueLineNumber];
        var characterSprite = dialogueBlockLine.CharacterKey == "Player" ? playerSprite : this.characterSprite;
        dialogueUI.HideButtons();
        dialogueUI.ShowDialoguePanel();
        dialogueUI.ShowNextLine(characterSprite, dialogueBlockLine.CharacterName, dialogueBlockLine.Text);
        currentDialogueLineNumber++;
    }


    private void ShowAnswers()
    {
        dialogueUI.HideDialoguePanel();
        dialogueUI.ShowButtons();
        dialogueUI.SetTalkingCharacterSprite(characterSprite);
        dialogueUI.SetButtonsText(currentDialogueBlock.Answers);
    }

    private void EndDialogue()
    {
        // Выдается новая улика
        if (currentDialogueBlock.NewClueKey != null && currentDialogueBlock.NewClueKey != "")
        {
            cluesController.AddClue(currentDialogueBlock.NewClueKey, 1);
        }
        
        characterDialogueBlockNumber[currentCharacter.Key] = currentDialogueBlock.NextDialogueBlockNumber;
        if (currentDialogueBlock.EndSpeech)
        {
            EndSpeech();
        }
        else
        {
            ShowNextDialogue(currentCharacter);
        }
    }

    private void EndSpeech()
    {
        currentDialogueBlock = null;
        currentDialogueLineNumber = 0;
        HideDialogueUI();
        currentCharacter.gameObject.SetActive(true);
        sceneUI.Show();
    }

    private void HideDialogueUI()
    {
        dialogueUI.HideUI();
        IsDialogueOpen = false;
    }

    private void HandleAnswerButtonClicked(int selectedButtonIndex)
    {
        if (selectedButtonIndex < 0 || selectedButtonIndex >= currentDialogueBlock.Answers.Count)
        {
            Debug.LogError($"Invalid answer button index: {selectedButtonIndex}");
            return;
        }
        var answer = currentDialogueBlock.Answers[selectedButtonIndex];
        characterDialogueBlockNumber[currentCharacter.Key] = answer.NextDialogueBlockNumber;
        if (!ShowNextDialogue(currentCharacter))
            EndSpeech();
    }

    public DialogueBlock GetDialogueBlockInfoByKey(string dialogueKey)
    {
        var dialogueBlock = new DialogueBlock();
        string[] parts = dialogueKey.Split("_");
        dialogueBlock.CharacterKey = parts[0];
        dialogueBlock.NumberDialogueBlock = int.TryParse(parts[2], out int dialogueBlockNumber) ? dialogueBlockNumber : 0;
        dialogueBlock.AnswersKey = $"{dialogueBlock.CharacterKey}_dialogueBlock_{dialogueBlock.NumberDialogueBlock}_answer";
        dialogueBlock.EndSpeech = false;


       foreach (var line in Game.Instance.DialoguesDataFile)
        {
            var columns = line.Split(';');
            var keyLine = columns[0];
            
            if (keyLine.Contains(dialogueKey))
            {
                 var keyParts = keyLine.Split("_");
                // Answers
                
                if (keyLine.Contains("answer"))
                {
                    var answerKey = keyParts[4];
                    var answer = FindAnswerByKey(answerKey, dialogueBlock);
                    if (answer == null)
                    {
                        answer = new Answer(answerKey);
                        dialogueBlock.Answers.Add(answer);
                    }          
                    if (keyLine.Contains("nextDialogueBlock"))
                        answer.NextDialogueBlockNumber = int.Parse(columns[1]);
                    else if (keyLine.Contains("text"))
                        answer.Text = columns[1];
                }
                else if (keyParts.Length == 5 && keyParts[4].Trim() == "Player")
                {
                    dialogueBlock.DialogueBlockLines.Add(new DialogueBlockLine(keyParts[4].Trim(), "Дэн", columns[1].Trim()));
                }
                else if (keyParts.Length == 5 && keyParts[4].Trim() == dialogueBlock.CharacterKey)
                {
                    var suspectName = GameScene.Instance.DossierController.GetSuspectName(dialogueBlock.CharacterKey);
                    dialogueBlock.DialogueBlockLines.Add(new DialogueBlockLine(keyParts[4].Trim(), suspectName, columns[1].Trim()));
                }
                
                else if (keyLine.Contains("dossierField"))
                {
                    SuspectEntry dossierSuspect = GameScene.Instance.DossierController.GetEntryByKey(dialogueBlock.CharacterKey);
                    UpdateSuspectEntryField(columns[1].Trim(), dossierSuspect);
                }
                else if (keyLine.Contains("nextDialogueBlock"))
                {
                    dialogueBlock.NextDialogueBlockNumber = int.Parse(columns[1]);
                }
                else if (keyLine.Contains("newClue"))
                {
                    dialogueBlock.NewClueKey = columns[1].Trim();
                }
                else if (keyLine.Contains("endOfSpeech"))
                {
                    dialogueBlock.EndSpeech = true;
                }
            }
        }
        dialogueBlock.HasAnswers = dialogueBlock.Answers.Count > 0;
        if (dialogueBlock.DialogueBlockLines.Count == 0 && !dialogueBlock.HasAnswers)
            return null;
        
        return dialogueBlock;
    }

    private Answer FindAnswerByKey(string answerKey, DialogueBlock dialogueBlock)
    {
        foreach (var answer in dialogueBlock.Answers)
        {
            if (answer.AnswerKey == answerKey.Trim())
                return answer;
        }

        return null;
    }

    private void UpdateSuspectEntryField(string field, SuspectEntry suspectEntry)
    {
        if (suspectEntry == null)
            return;
        var fieldType = GetDossierFieldType(field);
        suspectEntry.ChangeFieldStatus(fieldType, FieldStatus.FromDialogue, null);
    }

    private DossierFieldType GetDossierFieldType(string field)
    {
        if (Enum.TryParse(field, true, out DossierFieldType result))
        {
            return result;
        }
        else
        {
            Debug.LogWarning("Unhandled field: " + field);
            return DossierFieldType.Empty;
        }
    }

    private void HandleAskAboutClue()
    {
        OnAskAboutClue?.Invoke();
    }
    private void HandleAskAboutSuspect()
    {
        OnAskAboutSuspect?.Invoke();
    }
    public void AskAbout(string key)
    {
        string statementKey = "statement_" + CurrentCharacter.Key + "_" + key;

        int blockNumber = FindStatement(statementKey);

        if (blockNumber == -1)
            return;

        var characterDialogueBlockKey = CreateDialogueBlockKey(CurrentCharacter.Key, blockNumber);

        if (!ShowDialogue(characterDialogueBlockKey))
            EndSpeech();
    }

    
    private int FindStatement(string statementKey)
    {
        foreach (var statement in Game.Instance.StatementsDataFile)
        {
            string[] parts = statement.Split(';');
            if (parts[0].Contains(statementKey))
            {
                int.TryParse(parts[1], out var blockNumber);
                return blockNumber;
            }
        }

        return -1;
    }
    public string CreateDialogueBlockKey(string characterKey, int dialogueNumber)
    {
        return $"{characterKey}_dialogueBlock_{dialogueNumber}_";
    }

    private void StartInterrogation()
    {
        if (!dossierController.GetEntryByKey(currentCharacter.Key).IsInterrogationAvailable)
            return;
        currentDialogueBlock = null;
        currentDialogueLineNumber = 0;
        HideDialogueUI();
        interrogationController.StartInterrogationWithCharacter(currentCharacter);
    }
}

public class DialogueBlock
{
    public string Key;
    public string CharacterKey;
    public int NumberDialogueBlock;
    public List<DialogueBlockLine> DialogueBlockLines = new List<DialogueBlockLine>();
    public string AnswersKey;
    public List<Answer> Answers = new List<Answer>();
    public int NextDialogueBlockNumber;
    public string NewClueKey;
    public bool HasAnswers;
    public bool EndSpeech;
}

public class DialogueBlockLine
{
    public string CharacterKey;
    public string CharacterName;
    public string Text;

    public DialogueBlockLine(string characterKey, string characterName, string text)
    {
        CharacterKey = characterKey;
        CharacterName = characterName;
        Text = text;
    }
}

public class Answer
{
    public string AnswerKey;
    public string Text;
    public int NextDialogueBlockNumber;

    public Answer(string answerKey)
    {
        AnswerKey = answerKey;
    }
}
