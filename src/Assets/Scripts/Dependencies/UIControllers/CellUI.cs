/*
 * Abstract grid cell that shows a sprite and a selection border. Select turns the border on and
 * raises OnCellSelected. Deselect only hides the border. SetData and ResetData switch the image
 * and the button's interactable flag together, so an empty cell is both blank and unclickable.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public abstract class CellUI : MonoBehaviour, IPointerClickHandler, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    protected Image image;
    [SerializeField]
    protected GameObject borders;
    [SerializeField]
    protected Button buttonComp;

    public event Action<CellUI> OnCellSelected;

    public bool IsEmpty { get; private set; }
    public bool IsSelected { get; set; }
    public int Index { get; set; }

    /// <summary>
    /// The event fires whether selection comes from a click or from code, so listeners see both the
    /// same way.
    /// </summary>
    public virtual void Select()
    {
        IsSelected = true;
        borders.SetActive(true);
        OnCellSelected?.Invoke(this);
    }

    public virtual void Deselect()
    {
        IsSelected = false;
        borders.SetActive(false);
    }

    public virtual void SetData(Sprite sprite)
    {
        image.gameObject.SetActive(true);
        image.sprite = sprite;
        // Keeps sprites of any shape from being stretched to the cell's rectangle.
        image.preserveAspect = true;
        
        IsEmpty = false;
        buttonComp.interactable = true;
    }

    public virtual void ResetData()
    {
        image.gameObject.SetActive(false);
        
        IsEmpty = true;
        buttonComp.interactable = false;
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // Only a left click on a filled cell that is not already selected selects it, so a second
        // click does not raise the event again.
        if (eventData.button == PointerEventData.InputButton.Left && !IsEmpty && !IsSelected)
        {
            Select();
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
    }

    public void OnDeselect(BaseEventData eventData)
    {
    }
}
