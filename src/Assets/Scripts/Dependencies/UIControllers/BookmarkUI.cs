/*
 * A tab marker with a label that toggles between selected and unselected looks. Only Select raises
 * OnClicked: a left click on a filled, unselected bookmark calls it. Deselect changes only the
 * visuals and the flag. IsEmpty starts false, so a bookmark that never got SetData or ResetData
 * still accepts clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using TMPro;

public class BookmarkUI : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Sprite selectedSprite;
    [SerializeField]
    private Sprite unSelectedSprite;
    [SerializeField]
    private GameObject blackoutImage;
    [SerializeField]
    private TextMeshProUGUI tmp;

    public event Action<BookmarkUI> OnClicked;

    public bool IsEmpty { get; private set; }
    public bool IsSelected { get; set; }
    public int Index { get; set; }
    
    /// <summary>
    /// Shows the selected sprite, hides the dim overlay, then notifies listeners. Calling it from
    /// code raises the event just as a click does.
    /// </summary>
    public virtual void Select()
    {
        IsSelected = true;
        image.sprite = selectedSprite;
        blackoutImage.SetActive(false);
        OnClicked?.Invoke(this);
    }

    /// <summary>
    /// Raises nothing, so listeners hear about selections only and never about deselections.
    /// </summary>
    public virtual void Deselect()
    {
        IsSelected = false;
        image.sprite = unSelectedSprite;
        blackoutImage.SetActive(true);
    }

    public virtual void SetData(string name)
    {
        tmp.text = name;

        IsEmpty = false;
    }

    public virtual void ResetData()
    {
        tmp.text = "";
        
        IsEmpty = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Right or middle clicks, empty bookmarks and an already selected bookmark are ignored, so
        // listeners are not notified twice in a row.
        if(eventData.button == PointerEventData.InputButton.Left && !IsEmpty && !IsSelected)
        {
            Select();
        }
    }
}
