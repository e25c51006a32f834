/*
 * Turns Unity drag-and-drop pointer callbacks on a clue cell into events that pass the cell along,
 * so a listener elsewhere decides what each drag does.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClueCellUI : CellUI, IBeginDragHandler, IEndDragHandler, IDropHandler, IDragHandler
{
    [SerializeField]
    private Image quantityBackground;
    [SerializeField]
    private TextMeshProUGUI quantityText;

    public event Action<ClueCellUI> OnCellDroppedOn;
    public event Action<ClueCellUI> OnClueBeginDrag;
    public event Action<ClueCellUI> OnClueEndDrag;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // An empty cell starts no drag event, but end-drag still fires for it.
        if (!IsEmpty)
        {
            OnClueBeginDrag?.Invoke(this);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnClueEndDrag?.Invoke(this);
    }

    public void OnDrop(PointerEventData eventData)
    {
        OnCellDroppedOn?.Invoke(this);
    }

    /// <summary>
    /// Left empty on purpose: Unity sends begin-drag and end-drag only to handlers that also
    /// implement IDragHandler.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }
}
