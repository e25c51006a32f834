/*
 * Links a dossier field to a clue. A popup shown over a field raises OnFindingVariance when
 * clicked. AddVariance then checks the clue selected on the clues page against the variances data
 * for CurrentSuspect and FieldType, and records a match once. It unlocks interrogation when the
 * suspect's points reach the threshold read from the same data. CurrentSuspect and FieldType must
 * be set before AddVariance, which uses both.
 */
using System;
using UnityEngine;

public class VarianceController : MonoBehaviour
{
    [SerializeField] private PopupFindVarianceUI popupFindVarianceUI;

    public Action OnFindingVariance;

    public SuspectEntry CurrentSuspect { get; set; }
    public DossierFieldType FieldType { get; set; }

    private CluesController cluesController => GameScene.Instance.CluesController;
    private InventoryController inventoryController => GameScene.Instance.InventoryController;

    private void Awake()
    {
        popupFindVarianceUI.OnClicked += HandleFindVarianceClick;
    }

    private void OnDestroy()
    {
        popupFindVarianceUI.OnClicked -= HandleFindVarianceClick;
    }

    public void ShowPopupFindVariance(RectTransform fieldRect, Vector2 offset)
    {
        popupFindVarianceUI.Show(fieldRect, offset);
    }

    public void HidePopupFindVariance()
    {
        popupFindVarianceUI.Hide();
    }

    private void HandleFindVarianceClick()
    {
        OnFindingVariance?.Invoke();
    }

    // Улика, выбранная на странице Улик, сверяется с полем Досье.
    public void AddVariance()
    {
        ClueEntry clue = cluesController.SelectedEntry;
        // For suspect key K and field Age this is "K_Age", matched against a first column of
        // "variance_K_Age".
        string varianceKey = $"{CurrentSuspect.Key}_{FieldType}";

        // The FoundVariancesKeys check keeps one field from scoring twice.
        if (clue != null && IsVariance(varianceKey, clue.Key) && !CurrentSuspect.FoundVariancesKeys.Contains(varianceKey))
        {
            CurrentSuspect.ChangeFieldStatus(FieldType, FieldStatus.FromVariance, clue.Key);
            CurrentSuspect.FoundVariancesKeys.Add(varianceKey);
            CurrentSuspect.VariancesPoints++;

            int variancesForInterrogation = GetVariancesForInterrogation(CurrentSuspect.Key);
            // A threshold of 0, missing or unparsable never unlocks; with 3, the third recorded
            // variance sets the flag, and nothing here clears it.
            if (variancesForInterrogation > 0 && CurrentSuspect.VariancesPoints >= variancesForInterrogation)
                CurrentSuspect.IsInterrogationAvailable = true;
        }

        // Runs whether or not the clue matched.
        inventoryController.ShowDossierUI();
    }

    private bool IsVariance(string varianceKey, string clueKey)
    {
        foreach (var line in Game.Instance.VariancesDataFile)
        {
            var parts = line.Split(';');
            if (parts[0].Trim() == $"variance_{varianceKey}" && parts[1].Trim() == clueKey)
                return true;
        }
        return false;
    }

    private int GetVariancesForInterrogation(string suspectKey)
    {
        foreach (var line in Game.Instance.VariancesDataFile)
        {
            var parts = line.Split(';');
            // The first matching row decides.
            if (parts[0].Trim() == $"{suspectKey}_variancesForInterrogation")
                return int.TryParse(parts[1], out int number) ? number : 0;
        }
        return 0;
    }
}
