/*
 * Generic base for a page that shows a grid of cells bound to entries. InitializePageUI creates
 * the cells, and subclasses fill them through UpdateOneCellByPos and UpdateOneCellByEntry. Cell
 * clicks reach HandleCellSelection, which tracks the current cell and raises OnCellSelected with
 * the cell's list index. Clicks on the shared select popup are relayed through
 * OnPopupSelectButtonClicked, and only while the page is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class PageUI<TEntry, TCellUI> : MonoBehaviour where TEntry : Entry where TCellUI : CellUI
{
    /// <summary>
    /// List position is the lookup key for positions and entry.Position. InitializePageUI appends
    /// here, so a cell's Index equals its list position only if the list starts empty.
    /// </summary>
    [SerializeField] protected List<TCellUI> uiCells = new();
    [SerializeField] protected RectTransform contentPanel;
    [SerializeField] protected TCellUI cellPrefab;

    [Header("Popup Select Clue")] 
    [SerializeField] protected PopupSelectEntryUI popupSelectButtonUI;

    //delegates
    public Action<int> OnCellSelected;
    public Action OnPopupSelectButtonClicked;
    
    public TCellUI CurrentSelectedCell { get; set; }
   
    protected virtual void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so repeated enabling never stacks handlers.
        // Overrides must call base to keep this.
        popupSelectButtonUI.OnClicked += HandleSelectButtonClick;
    }
    
    protected virtual void OnDisable()
    {
        popupSelectButtonUI.OnClicked -= HandleSelectButtonClick;
    }

    public void InitializePageUI(int gridSize)
    {
        for (var i = 0; i < gridSize; i++)
        {
            var item = Instantiate(cellPrefab, contentPanel);
            item.Index = i;
            uiCells.Add(item);
        }

        // Forces layout now, so the new cells have their sizes and positions before the next
        // layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentPanel);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
    
    
    /// <summary>
    /// Refreshes every cell in list order, with position i matching uiCells[i].
    /// </summary>
    public void UpdateCells()
    {
        for(var i = 0; i < uiCells.Count; i++)
        {
            UpdateOneCellByPos(i);
        }
    }
    
    public abstract void UpdateOneCellByEntry(TEntry entry);
    public abstract void UpdateOneCellByPos(int position);

    public void SelectCellByEntry(TEntry entry)
    {
        // entry.Position must be in range. Otherwise the list indexer throws
        // ArgumentOutOfRangeException.
        uiCells[entry.Position].Select();
    }

    public void DeselectCellByPos(int position)
    {
        uiCells[position].Deselect();
    }

    public void ResetSelection()
    {
        ResetDescription();
        DeselectAllCells();
    }
    
    public abstract void ResetDescription();
    public abstract void HideSelectCellPopup();

    protected void DeselectAllCells()
    {
        foreach (TCellUI cell in uiCells)
        {
            cell.Deselect();
        }
    }

    protected virtual void HandleCellSelection(CellUI cell)
    {
        var item = cell as TCellUI;
        // Cells of another type, or cells not in this page's list, are ignored without raising
        // anything.
        if (item == null) 
        {
            return;
        }

        var index = uiCells.IndexOf(item);
        if (index == -1)
        {
            return;
        }
        
        // Clicking the already selected cell does not deselect it, but OnCellSelected still fires
        // again.
        if (item != CurrentSelectedCell)
        {
            CurrentSelectedCell?.Deselect();
        }
        CurrentSelectedCell = item;
        OnCellSelected?.Invoke(index);
    }
    
    protected void HandleShowCellActions(CellUI item) { }
    
    public TCellUI GetCellByPos(int position)
    {
        return uiCells[position];
    }

    public void ShowSelectButtonPopup(TCellUI selectedCell)
    {
        // The cell must carry a RectTransform for the popup to be anchored to it.
        var entryRect = selectedCell.GetComponent<RectTransform>();
        
        popupSelectButtonUI.Show(entryRect);
    }
    
    protected void HandleSelectButtonClick()
    {
        OnPopupSelectButtonClicked?.Invoke();
    }
}
