/*
 * Shows the clues page as a grid of clue cells and turns cell events into index-based actions for
 * its listeners. Cells report selection, drag start, drop and drag end. This class maps each cell
 * to its list position, tracks the cell being dragged, and raises OnCellSelected, OnStartDragging
 * or OnSwapItems with grid indices. Cell contents come from CluesController entries looked up by
 * position. A side panel shows the selected clue's full sprite, title and description. A popup
 * button attached to a cell forwards its click through OnPopupSelectButtonClicked.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class CluesUI : MonoBehaviour, IPageUI
{
    [SerializeField]
    protected RectTransform contentPanel;
    [SerializeField] 
    protected ClueCellUI cellPrefab;
    [SerializeField]
    private GameObject cluesDescription;
    [SerializeField]
    private GameObject emptyDescription;
    [SerializeField]
    private Image selectedClueImage;
    [SerializeField]
    private TextMeshProUGUI selectedClueTitle;
    [SerializeField]
    private TextMeshProUGUI selectedClueDesription;
    [SerializeField]
    private UIMouseFollower mouseFollower;
    
    [Header("Popup Select Clue")]
    [SerializeField]
    protected PopupSelectEntryUI popupSelectButtonUI;
    
    /// <summary>
    /// A cell's position in this list is its grid position, matching ClueEntry.Position.
    /// InitializePageUI appends to it.
    /// </summary>
    [SerializeField]
    protected List<ClueCellUI> uiCells = new List<ClueCellUI>();
    /// <summary>
    /// A value of -1 means no drag is in progress. HandleBeginDrag sets it, ResetDraggedClue clears
    /// it, and HandleSwap does nothing while it is -1.
    /// </summary>
    private int currentlyDraggedClueIndex = -1;
    
    public ClueCellUI CurrentSelectedCell { get; set; }

    public Action<int> OnCellSelected;
    public Action OnPopupSelectButtonClicked;
    public Action<int> OnStartDragging;
    public Action<int> OnItemActionRequested;
    public Action<int, int> OnSwapItems;


    /// <summary>
    /// Resolved through GameScene.Instance on every access, so that instance must exist whenever a
    /// cell is updated or the popup is hidden.
    /// </summary>
    private CluesController CluesController => GameScene.Instance.CluesController;
    private VarianceController VarianceController => GameScene.Instance.VarianceController;
    
    private void OnEnable()
    {
        popupSelectButtonUI.OnClicked += HandleSelectButtonClick;
        
        mouseFollower.Toggle(false);

        // Handlers are attached only to cells already in uiCells at enable time. Cells added later
        // by InitializePageUI get them on the next enable.
        foreach (ClueCellUI cell in uiCells)
        {
            cell.OnCellSelected += HandleCellSelection;
            cell.OnClueBeginDrag += HandleBeginDrag;
            cell.OnCellDroppedOn += HandleSwap;
            cell.OnClueEndDrag += HandleEndDrag;
        }
    }
    private void OnDisable()
    {
        popupSelectButtonUI.OnClicked -= HandleSelectButtonClick;
        
        mouseFollower.Toggle(false);
        // Closing the popup also puts the clue select mode back to Default, so disabling the page
        // ends any special selection.
        HideSelectCellPopup();
        ResetDraggedClue();
        ResetSelection();

        foreach (ClueCellUI cell in uiCells)
        {
            cell.OnCellSelected -= HandleCellSelection;
            cell.OnClueBeginDrag -= HandleBeginDrag;
            cell.OnCellDroppedOn -= HandleSwap;
            cell.OnClueEndDrag -= HandleEndDrag;
        }
    }
    
    /// <summary>
    /// Each new cell gets Index equal to its list position, so gridSize 10 yields cells 0 to 9. The
    /// forced layout rebuild gives every cell a final RectTransform in the same frame, which the
    /// popup relies on when it is anchored to a cell.
    /// </summary>
    public void InitializePageUI(int gridSize)
    {
        for (int i = 0; i < gridSize; i++)
        {
            var cell = Instantiate(cellPrefab, contentPanel);
            cell.Index = i;
            uiCells.Add(cell);
        }
        
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentPanel);
    }
    

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateCells()
    {
        for (int i = 0; i < uiCells.Count; i++)
        {
            UpdateOneCellByPos(i);
        }
    }
    
    

    /// <summary>
    /// Out-of-range positions are ignored. A cell shows the clue's small sprite only when the
    /// sprite exists and the quantity is not 0. A clue whose quantity drops to 0 is therefore
    /// emptied, which also makes its cell unclickable.
    /// </summary>
    public void UpdateOneCellByEntry(ClueEntry entry)
    {
        if (entry.Position >= uiCells.Count || entry.Position < 0)
        {
            return;
        }
        
        ClueInfo clue = CluesController.GetClueInfo(entry.Key);
        
        if (clue.SmallSprite != null && entry.Quantity != 0)
        {
            uiCells[entry.Position].SetData(clue.SmallSprite);
        }
        else
        {
            uiCells[entry.Position].ResetData();
        }
    }
    
    public void UpdateOneCellByPos(int position)
    {
        if (position >= uiCells.Count || position < 0)
        {
            return;
        }
        
        // A position with no entry is shown as an empty cell instead of keeping stale data.
        ClueEntry entry = CluesController.GetEntryAtPos(position);
        if (entry == null)
        {
            uiCells[position].ResetData();
            return;
        }
        
        UpdateOneCellByEntry(entry);
    }
    

    /// <summary>
    /// Calls the cell's Select, which in CellUI raises OnCellSelected and so reaches
    /// HandleCellSelection just like a click.
    /// </summary>
    public void SelectCellByEntry(ClueEntry entry)
    {
        uiCells[entry.Position].Select();
    }

    public void DeselectCellByPos(int position)
    {
        uiCells[position].Deselect();
    }

    /// <summary>
    /// Clears the description panel and every cell's border. CurrentSelectedCell is left as it is.
    /// </summary>
    public void ResetSelection()
    {
        ResetDescription();
        DeselectAllCells();
    }

    protected void DeselectAllCells()
    {
        foreach (var cell in uiCells)
        {
            cell.Deselect();
        }
    }

    public void ResetOneCell(int cellPos)
    {
        uiCells[cellPos].ResetData();
    }

    #region Drag n Drop
    private void HandleBeginDrag(ClueCellUI clueCell)
    {
        // Cells that are not in this grid, and empty cells, cannot start a drag.
        int index = uiCells.IndexOf(clueCell);
        if (index == -1 || clueCell.IsEmpty)
        {
            return;
        }

        currentlyDraggedClueIndex = index;
        // Selecting the dragged cell runs HandleCellSelection, which deselects the previously
        // selected cell.
        clueCell.Select();

        OnStartDragging?.Invoke(index);
    }
    public void CreateDraggedEvidence(Sprite sprite)
    {
        mouseFollower.Toggle(true);
        mouseFollower.SetData(sprite);
    }

    private void HandleEndDrag(ClueCellUI clueCell)
    {
        // Does nothing unless a drag started through HandleBeginDrag.
        if (currentlyDraggedClueIndex < 0 || currentlyDraggedClueIndex >= uiCells.Count)
        {
            return;
        }

        ResetDraggedClue();
    }

    private void ResetDraggedClue()
    {
        mouseFollower.Toggle(false);
        currentlyDraggedClueIndex = -1;
    }

    /// <summary>
    /// HandleSwap needs currentlyDraggedClueIndex, so a drop has to be handled before the drag end
    /// clears it.
    /// </summary>
    private void HandleSwap(ClueCellUI clueCell)
    {
        int index = uiCells.IndexOf(clueCell);
        
        if (index == -1 || currentlyDraggedClueIndex == -1)
        {
            return;
        }
        
        // Dragging cell 2 onto cell 5 raises (2, 5). Dropping a cell onto itself passes the same
        // index twice.
        OnSwapItems?.Invoke(currentlyDraggedClueIndex, index);
    }
    #endregion
    
    #region Select Cell n SelectCellPopup
    public void ResetDescription()
    {
        selectedClueImage.gameObject.SetActive(false);
        selectedClueTitle.text = "";
        selectedClueDesription.text = "";
    }

    public void SetDescription(ClueInfo clue)
    {
        selectedClueImage.gameObject.SetActive(true);
        selectedClueImage.sprite = clue.FullSprite;
        selectedClueImage.preserveAspect = true;
        selectedClueTitle.text = clue.Title;
        selectedClueDesription.text = clue.Description;
    }

    private void HandleCellSelection(CellUI cell)
    {
        // Only clue cells are handled, since the rest of the class works with positions in
        // uiCells.
        if (cell is not ClueCellUI clueCell)
        {
            return;
        }

        int cellPos = uiCells.IndexOf(clueCell);
        
        if (cellPos == -1)
        {
            return;
        }

        // The previous cell is deselected only when it differs, so reselecting the same cell keeps
        // its border on.
        if (clueCell != CurrentSelectedCell)
        {
            CurrentSelectedCell?.Deselect();
        }
        
        CurrentSelectedCell = clueCell;
        
        OnCellSelected?.Invoke(cellPos);
    }

    private void HandleShowCellActions(CellUI item)
    {
        
    }
    
    public ClueCellUI GetCellByPos(int position)
    {
        return uiCells[position];
    }

    public void ShowSelectButtonPopup(ClueCellUI selectedCell)
    {
        // The popup is placed relative to the selected cell's RectTransform.
        RectTransform cellTransform = selectedCell.GetComponent<RectTransform>();
        
        popupSelectButtonUI.Show(cellTransform);
    }
    
    public void HideSelectCellPopup()
    {
        CluesController.SelectMode = ClueSelectMode.Default;
        popupSelectButtonUI.Hide();
    }
    
    private void HandleSelectButtonClick()
    {
        OnPopupSelectButtonClicked?.Invoke();
    }
    #endregion

    #region Description State
    public void ShowCluesDescription()
    {
        cluesDescription.SetActive(true);
    }

    public void HideCluesDescription()
    {
        cluesDescription.SetActive(false);
    }
    
    public void ShowEmptyDescription()
    {
        emptyDescription.SetActive(true);
    }

    public void HideEmptyDescription()
    {
        emptyDescription.SetActive(false);
    }
    #endregion
}
