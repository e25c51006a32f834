/*
 * Popup placed at a chosen entry that raises OnClicked when OnClick runs. It uses the
 * find-variance popup's placement routine, but it moves rectTransform rather than mainContainer,
 * uses no offset and leaves controller state alone on Hide.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopupSelectEntryUI : MonoBehaviour
{
    [SerializeField] private RectTransform mainContainer;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private bool setNewParent;
    [SerializeField] private Transform parent;
    
    public Action OnClicked;

    public void Show(RectTransform cellRect)
    {
        gameObject.SetActive(true);
        SetToSelectedCell(cellRect);
    }
    
    private void SetToSelectedCell(RectTransform entryRect)
    {
        StartCoroutine(WaitUI(entryRect));
    }
    
    private IEnumerator WaitUI(RectTransform entryRect)
    {
        mainContainer.gameObject.SetActive(false);
        yield return null;

        // Parenting with worldPositionStays false and then zeroing anchoredPosition puts the popup
        // on the entry's anchor; reparenting to parent with true keeps that spot.
        rectTransform.SetParent(entryRect, false);
        rectTransform.anchoredPosition = Vector2.zero;
      
        if (!setNewParent)
        {
            rectTransform.SetParent(parent, true);
        }
        
        mainContainer.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (setNewParent)
        {
            rectTransform.SetParent(parent, true);
        }
        gameObject.SetActive(false);
    }
    
    public void OnClick()
    {
        OnClicked?.Invoke();
    }
}
