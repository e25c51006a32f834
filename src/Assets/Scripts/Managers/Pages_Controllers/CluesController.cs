/*
 * Runs the clues page of the inventory by keeping a grid of clue cells in step with the clue list
 * held in the shared game state, and by turning UI events into changes on that list. PrepareUI,
 * called from Initialize, subscribes to the UI's events, and OnDestroy unsubscribes the same
 * handlers. ShowUI refreshes the cells and reselects the remembered entry. Selecting a cell loads
 * the clue's sprites and texts by key and, outside Default mode, offers a popup whose button
 * routes the selected key to variance, dialogue or interrogation. AddClue places a new clue in the
 * lowest free cell.
 */
using System.Collections.Generic;
using UnityEngine;

public enum ClueSelectMode { Default, FindVariance, Charge, AskAboutClue }

public class CluesController : MonoBehaviour, IPageController
{
    [SerializeField] private CluesUI ui;
    /// <summary>
    /// Number of cells, so valid positions run from 0 to gridSize - 1; it also caps GetFirstEntry
    /// and GetFreePosition.
    /// </summary>
    [SerializeField] private int gridSize = 10;

    public ClueSelectMode SelectMode { get; set; }

    /// <summary>
    /// Read from the game state on every access, so the list is shared with anything else that
    /// edits it.
    /// </summary>
    private List<ClueEntry> data => Game.Instance.GameState.CluesData;
    public ClueEntry SelectedEntry { get; protected set; }
    /// <summary>
    /// Kept across ShowUI calls and set by AddClue, so the newest clue is the one selected when the
    /// page next opens.
    /// </summary>
    protected ClueEntry LastEntry { get; set; }
    private DialogueController DialogueController => GameScene.Instance.DialogueController;

    public void Initialize()
    {
        PrepareUI();
    }

    private void OnDestroy()
    {
        CleanupUI();
    }

    public void ShowUI()
    {
        ui.Show();
        // Selection is applied last, after the cells are refreshed from data.
        ResetSelection();
        UpdateUI();
        SelectLastEntry();
    }

    public void HideUI()
    {
        ui.Hide();
    }

    private void PrepareUI()
    {
        ui.InitializePageUI(gridSize);

        ui.OnCellSelected += HandleCellSelection;
        ui.OnSwapItems += HandleSwapClues;
        ui.OnStartDragging += HandleDragging;
        ui.OnItemActionRequested += HandleItemActionRequest;
        ui.OnPopupSelectButtonClicked += HandlePopupSelectClueButtonClick;
        ui.HideSelectCellPopup();
    }

    private void CleanupUI()
    {
        ui.OnCellSelected -= HandleCellSelection;
        ui.OnSwapItems -= HandleSwapClues;
        ui.OnStartDragging -= HandleDragging;
        ui.OnItemActionRequested -= HandleItemActionRequest;
        ui.OnPopupSelectButtonClicked -= HandlePopupSelectClueButtonClick;
    }

    private void ResetSelection()
    {
        ui.ResetSelection();
    }

    private void UpdateUI()
    {
        ui.UpdateCells();
    }

    private void SelectEntry(ClueEntry entry)
    {
        // A null entry or an empty grid switches to the empty-description view instead of
        // selecting a cell.
        if (entry != null && gridSize > 0)
        {
            ui.HideEmptyDescription();
            ui.ShowCluesDescription();

            ui.SelectCellByEntry(entry);
        }
        else
        {
            ui.HideCluesDescription();
            ui.ShowEmptyDescription();
        }
    }

    private void SetDescription(ClueEntry entry)
    {
        ClueInfo info = GetClueInfo(entry.Key);
        ui.SetDescription(info);
    }

    private void SelectFirstEntry()
    {
        ClueEntry firstEntry = GetFirstEntry();
        SelectEntry(firstEntry);
    }

    private void SelectLastEntry()
    {
        // Falls back to the most recently appended clue only when nothing is remembered; with an
        // empty list LastEntry stays null and the empty view is shown.
        if (LastEntry == null && data.Count > 0) 
        {   
            LastEntry = data[data.Count - 1];
        }

        SelectEntry(LastEntry);
    }

    private ClueEntry GetFirstEntry()
    {
        // Starting at gridSize ignores entries outside the grid; e.g. positions 3, 1 and 7 with
        // gridSize 10 give the entry at 1, and an empty list gives null.
        ClueEntry firstEntry = null;
        int minPosition = gridSize;

        foreach (var entry in data)
        {
            if (entry.Position < minPosition)
            {
                minPosition = entry.Position;
                firstEntry = entry;
            }
        }

        return firstEntry;
    }

    /// <summary>
    /// Picks the highest Position, unlike GetLastEntryInList, which returns the latest appended
    /// entry; for the list [A at 4, B at 1] this gives A and that gives B.
    /// </summary>
    public ClueEntry GetLastEntryByPos()
    {
        ClueEntry lastEntry = null;
        int maxPosition = -1;

        foreach (var entry in data)
        {
            if (entry.Position > maxPosition)
            {
                maxPosition = entry.Position;
                lastEntry = entry;
            }
        }

        return lastEntry;
    }

    public ClueEntry GetLastEntryInList()
    {
        if (data.Count <= 0)
            return null;

        return data[data.Count - 1];
    }


    public ClueEntry GetEntryByKey(string key)
    {
        foreach (var item in data)
        {
            if (item.Key == key)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// List.Find yields null when no entry sits at pos.
    /// </summary>
    public ClueEntry GetEntryAtPos(int pos)
    {
        return data.Find(entry => entry.Position == pos);
    }

    /// <summary>
    /// Returns the quantity not taken: the full quantity back for a duplicate key or a full grid,
    /// and 0 once the clue is stored; the entry is always created with quantity 1.
    /// </summary>
    public int AddClue(string key, int quantity)
    {
        if (GetEntryByKey(key) != null) { return quantity; }

        int freePos = GetFreePosition();
        if (freePos < 0) { return quantity; }

        var newEntry = AddClueInFreeCell(freePos, key);

        LastEntry = newEntry;

        GameScene.Instance.InventoryController.ShowInventoryUI(PageName.Clues);        

        return 0;
    }

    private ClueEntry AddClueInFreeCell(int freePos, string key)
    {
        ClueEntry newEntry = new ClueEntry(freePos, 1, key);

        data.Add(newEntry);

        return newEntry;
    }

    private int GetFreePosition()
    {
        // Finds the lowest unused index; e.g. positions {0, 1, 3} with gridSize 10 give 2, and -1
        // is returned when all cells are taken.
        var usedPositions = new HashSet<int>();

        foreach (var entry in data)
        {
            usedPositions.Add(entry.Position);
        }

        for (int i = 0; i < gridSize; i++)
        {
            if (!usedPositions.Contains(i))
            {
                return i;
            }
        }

        return -1;
    }

    private void HandleItemActionRequest(int index)
    {
        
    }

    private void HandleDragging(int index)
    {
        ClueEntry clue = GetEntryAtPos(index);
        if (clue == null) { return; }

        ClueInfo clueInfo = GetClueInfo(clue.Key);
        if (clueInfo == null) { return; }

        ui.CreateDraggedEvidence(clueInfo.SmallSprite);
    }

    private void HandleSwapClues(int draggingClueIndex, int droppedOnClueIndex)
    {
        // Swaps two cells: dragging from 2 onto 5, which holds B, moves the dragged clue to 5 and
        // B to 2; dropping onto an empty cell clears the source cell instead.
        ui.DeselectCellByPos(draggingClueIndex);

        ClueEntry draggingClue = GetEntryAtPos(draggingClueIndex);
        ClueEntry droppedOnClueData = GetEntryAtPos(droppedOnClueIndex);

        draggingClue.ChangePosition(droppedOnClueIndex);
        ui.UpdateOneCellByEntry(draggingClue);
        ui.SelectCellByEntry(draggingClue);

        // Update description
        ClueInfo clueInfo = GetClueInfo(draggingClue.Key);
        ui.SetDescription(clueInfo);

        if (droppedOnClueData != null)
        {
            droppedOnClueData.ChangePosition(draggingClueIndex);
            ui.UpdateOneCellByEntry(droppedOnClueData);
        }
        else
        {
            ui.ResetOneCell(draggingClueIndex);
        }
    }

    private void HandleCellSelection(int cellPos)
    {
        ClueEntry clue = GetEntryAtPos(cellPos);
        if (clue != null)
        {
            // Update description
            ClueInfo clueInfo = GetClueInfo(clue.Key);
            ui.SetDescription(clueInfo);

            // Remembered so that the popup button handler acts on this clue's key.
            SelectedEntry = clue;

            TryShowPopupSelectClue(cellPos);
        }
        else
        {
            ui.ResetDescription();
        }
    }

    public ClueInfo GetClueInfo(string key)
    {
        // Built afresh on each call, with sprites loaded by clue key from the CluesIcons and
        // CluesDecriptionIcons resource folders.
        ClueInfo clueInfo = new ClueInfo();

        clueInfo.Key = key;

        clueInfo.SmallSprite = Resources.Load<Sprite>("CluesIcons/" + key);
        clueInfo.FullSprite = Resources.Load<Sprite>("CluesDecriptionIcons/" + key);

        // Find title and description data
        foreach (var line in Game.Instance.CluesDataFile)
        {
            var parts = line.Split(';');
            var fullFieldKey = parts[0];

            if (fullFieldKey.Trim() == $"{key}_title_rus")
            {
                clueInfo.Title = parts[1];
            }
            if (fullFieldKey.Trim() == $"{key}_description_rus")
            {
                clueInfo.Description = parts[1];
            }
        }

        return clueInfo;
    }

    private void TryShowPopupSelectClue(int cellPos)
    {
        // Any mode other than Default shows the select popup over the clicked cell.
        if (SelectMode == ClueSelectMode.Default)
        {
            ui.HideSelectCellPopup();
            return;
        }

        ClueCellUI cellUI = ui.GetCellByPos(cellPos);

        ui.ShowSelectButtonPopup(cellUI);
    }

    public void HideSelectCellPopup()
    {
        ui.HideSelectCellPopup();
    }

    private void HandlePopupSelectClueButtonClick()
    {
        switch (SelectMode)
        {
            case ClueSelectMode.Default:
                break;

            case ClueSelectMode.FindVariance:
                GameScene.Instance.VarianceController.AddVariance();
                break;

            // Hides the inventory before handing the selected key on, as the Charge case does too.
            case ClueSelectMode.AskAboutClue:
                GameScene.Instance.InventoryController.HideInventoryUI();
                GameScene.Instance.DialogueController.AskAbout(SelectedEntry.Key);
                break;

            case ClueSelectMode.Charge:
                GameScene.Instance.InventoryController.HideInventoryUI();
                GameScene.Instance.InterrogationController.TryToCharge(SelectedEntry.Key);
                break;

            default:
                break;
        }
    }
}
