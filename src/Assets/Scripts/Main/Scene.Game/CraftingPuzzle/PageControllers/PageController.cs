/*
 * Generic base for one inventory page controller, tied to a page UI of matching entry and cell
 * types. Subclasses supply the entry list, UI wiring, description display and cell-selection
 * handling. Showing a page refreshes it in a fixed order. The lookups below scan the entry list
 * one by one and return the first match.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PageController<TEntry, TCellUI, TUI> : MonoBehaviour where TEntry : Entry where TCellUI : CellUI where TUI : PageUI<TEntry, TCellUI>
{
    [SerializeField]
    protected TUI uiPage;
    /// <summary>
    /// Serialized, with a default of 10. GetFirstEntry uses it as an upper bound on positions, and
    /// a value of 0 or less stops SelectEntry.
    /// </summary>
    [SerializeField] 
    protected int gridSize = 10;

    public TEntry SelectedEntry { get; protected set; }
    protected TEntry LastEntry { get; set; }
    public TUI UI => uiPage;

    protected abstract List<TEntry> data { get; }
    protected abstract void PrepareUI();

    protected abstract void SetDescription(TEntry entry);

    protected abstract void HandleCellSelection(int entryPos);

    public virtual void Initialize()
    {
        PrepareUI();
    }
    /// <summary>
    /// Gives subclasses CleanupUI as a hook for teardown.
    /// </summary>
    private void OnDestroy()
    {
        CleanupUI();
    }
    
    
    /// <summary>
    /// Selection is cleared before the cells are refreshed, and the last entry is selected only
    /// afterwards, so its cell already shows its data.
    /// </summary>
    public void ShowUI()
    {
        uiPage.Show();
        
        ResetSelection();
        
        UpdateUI();

        SelectLastEntry();
    }

    

    public virtual void HideUI()
    {
        uiPage.Hide();
    }

    protected virtual void CleanupUI()
    {
    }

    protected void ResetSelection()
    {
        UI.ResetSelection();
    }

    protected void UpdateUI()
    {
        UI.UpdateCells();
    }

    protected virtual void SelectEntry(TEntry entry)
    {
        if (entry != null && gridSize > 0)
        {
            UI.SelectCellByEntry(entry);
        }
    }

    protected void SelectFirstEntry()
    {
        TEntry firstEntry = GetFirstEntry();
        SelectEntry(firstEntry);
    }
    
    /// <summary>
    /// When LastEntry is unset, it falls back to the entry at the end of the list, which is list
    /// order rather than highest position. With empty data nothing is selected.
    /// </summary>
    protected void SelectLastEntry()
    {
        if (LastEntry == null && data.Count > 0)
        {
            LastEntry = data[data.Count - 1];
        }
        
        SelectEntry(LastEntry);
    }

    /// <summary>
    /// The search starts at gridSize, so only positions below it count. With gridSize 10 and
    /// positions 7, 3 and 12 it returns the entry at 3. If none qualify, it returns null.
    /// </summary>
    protected TEntry GetFirstEntry()
    {
        TEntry firstEntry = default;
        int minPos = gridSize;
        foreach (var entry in data)
        {
            if (entry.Position < minPos)
            {
                minPos = entry.Position;
                firstEntry = entry;
            }
        }
        return firstEntry;
    }

    /// <summary>
    /// There is no upper bound: positions 7, 3 and 12 give the entry at 12. With equal positions
    /// the earliest entry in the list wins.
    /// </summary>
    public TEntry GetLastEntryByPos()
    {
        TEntry lastEntry = default;
        int maxPos = -1;
        foreach (var entry in data)
        {
            if (entry.Position > maxPos)
            {
                maxPos = entry.Position;
                lastEntry = entry;
            }
        }
        return lastEntry;
    }
    
    public TEntry GetLastEntryInList()
    {
        if (data.Count > 0)
        {
            return data[data.Count - 1];
        }
        else
        {
            return null;
        }
    }
    
    
    public TEntry GetEntryByKey(string key)
    {
        foreach (var entry in data)
        {
            // Uses C# string equality, which is ordinal and case-sensitive.
            if (entry.Key  == key)
            {
                return entry;
            }
        }
        return default;
    }
    
    public TEntry GetEntryAtPos(int pos)
    {
        foreach (var entry in data)
        {
            if (entry.Position == pos)
            {
                return entry;
            }
        }
        return default;
    }
}
