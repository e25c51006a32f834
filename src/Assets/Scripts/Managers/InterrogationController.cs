/*
 * Runs an interrogation as a chain of numbered blocks read from semicolon-separated data rows,
 * each giving a line to show and how many charges move it on. StartInterrogationWithCharacter
 * resets state and shows block 0. The charge button only raises OnOpenInventoryForCharge;
 * TryToCharge takes a clue key, marks the matching dossier field and advances once enough distinct
 * charges are found. EndInterrogation runs from the close button or when no next block exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InterrogationController : MonoBehaviour
{
    [SerializeField] private InterrogationUI interrogationUI;

    private Character currentCharacter;
    private InterrogationBlock currentInterrogationBlock;
    /// <summary>
    /// Full charge keys accepted since the last start; they include the block number, so one clue
    /// may count once per block.
    /// </summary>
    private List<string> foundChargesKeys = new List<string>();

    public Action OnOpenInventoryForCharge;

    private DossierController dossierController => GameScene.Instance.DossierController;
    private SceneUI sceneUI => GameScene.Instance.SceneUI;

    private void Awake()
    {
        interrogationUI.OnChargeButtonClicked += HandleChargeButtonClick;
        interrogationUI.OnClosingButtonClicked += EndInterrogation;
    }

    private void Start()
    {
        interrogationUI.HideUI();
    }

    private void OnDestroy()
    {
        interrogationUI.OnChargeButtonClicked -= HandleChargeButtonClick;
        interrogationUI.OnClosingButtonClicked -= EndInterrogation;
    }

    public void StartInterrogationWithCharacter(Character character)
    {
        currentCharacter = character;
        foundChargesKeys.Clear();
        interrogationUI.ShowUI();
        interrogationUI.SetSuspectName(dossierController.GetSuspectName(character.Key));

        if (!ShowInterrogationBlock(0))
            EndInterrogation();
    }

    private bool ShowInterrogationBlock(int blockNumber)
    {
        string line = null;
        int numberCharges = 0;
        // The trailing underscore keeps block 1 from matching rows of block 10, since
        // "K_interrogationBlock_1_" is not contained in "K_interrogationBlock_10_line".
        string blockKey = $"{currentCharacter.Key}_interrogationBlock_{blockNumber}_";

        foreach (var data in Game.Instance.InterrogationsDataFile)
        {
            var parts = data.Split(';');
            if (!parts[0].Contains(blockKey))
                continue;
            // Later matching rows overwrite earlier ones; numberCharges stays 0 if its row is
            // missing or does not parse.
            if (parts[0].Contains("line"))
                line = parts[1].Trim();
            else if (parts[0].Contains("numberCharges"))
                int.TryParse(parts[1], out numberCharges);
        }

        // A block exists only if it has a line; a numberCharges row alone does not make one.
        if (line == null)
            return false;

        currentInterrogationBlock = new InterrogationBlock { NumberInterrogationBlock = blockNumber, NumberCharges = numberCharges };
        interrogationUI.SetInterrogationLine(line);
        return true;
    }

    private void HandleChargeButtonClick()
    {
        OnOpenInventoryForCharge?.Invoke();
    }

    public void TryToCharge(string clueKey)
    {
        if (currentInterrogationBlock == null)
            return;

        // For character key K, block 2 and clue C this gives "K_interrogationBlock_2_charge_C",
        // which must equal a trimmed first column exactly.
        string chargeKey = $"{currentCharacter.Key}_interrogationBlock_{currentInterrogationBlock.NumberInterrogationBlock}_charge_{clueKey}";
        string field = FindChargeField(chargeKey);
        if (field == null || foundChargesKeys.Contains(chargeKey))
            return;

        foundChargesKeys.Add(chargeKey);
        currentInterrogationBlock.NumberFoundCharges++;

        // The field name is matched case-insensitively; if it does not parse, the charge still
        // counts but no dossier field changes.
        if (Enum.TryParse(field, true, out DossierFieldType fieldType))
            dossierController.GetEntryByKey(currentCharacter.Key).ChangeFieldStatus(fieldType, FieldStatus.FromInterrogation);

        // Counted after the increment: with NumberCharges 2, the first charge gives 1 and returns,
        // and the second gives 2 and shows the next block; with 0, the first accepted charge
        // advances.
        if (currentInterrogationBlock.NumberFoundCharges < currentInterrogationBlock.NumberCharges)
            return;

        if (!ShowInterrogationBlock(currentInterrogationBlock.NumberInterrogationBlock + 1))
            EndInterrogation();
    }

    private string FindChargeField(string chargeKey)
    {
        foreach (var data in Game.Instance.ChargesDataFile)
        {
            var parts = data.Split(';');
            if (parts[0].Trim() == chargeKey)
                return parts[1].Trim();
        }
        return null;
    }

    private void EndInterrogation()
    {
        // With no block, later TryToCharge calls return at once.
        currentInterrogationBlock = null;
        interrogationUI.HideUI();
        currentCharacter.gameObject.SetActive(true);
        sceneUI.Show();
    }
}
