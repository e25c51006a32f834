/*
 * Popup placed over a chosen UI cell, shifted by a given offset, that raises OnClicked when
 * OnClick runs. Show activates it and starts a coroutine that parents the container to the cell to
 * copy its position. When setNewParent is off, the coroutine then moves it back under parent and
 * keeps the world position. Hide restores the parent when the container was left on the cell, and
 * clears the controller's selected field type.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopupFindVarianceUI : MonoBehaviour
{
    [SerializeField] private RectTransform mainContainer;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private bool setNewParent;
    [SerializeField] private Transform parent;

    private DossierController dossierController => GameScene.Instance.DossierController;
    
    public Action OnClicked;

    public void Show(RectTransform cellRect, Vector2 offset)
    {
        gameObject.SetActive(true);
        SetToSelectedCell(cellRect, offset);
    }
    
    private void SetToSelectedCell(RectTransform entryRect, Vector2 offset)
    {
        StartCoroutine(WaitUI(entryRect, offset));
    }
    
    private IEnumerator WaitUI(RectTransform entryRect, Vector2 offset)
    {
        mainContainer.gameObject.SetActive(false);
        // The container stays hidden for this one frame, so it never shows at its old spot before
        // being moved.
        yield return null;

        mainContainer.SetParent(entryRect, false);
        mainContainer.anchoredPosition = Vector2.zero + offset;

        if (!setNewParent)
        {
            // worldPositionStays true keeps the spot just computed after reparenting.
            mainContainer.SetParent(parent, true);
        }
        
        mainContainer.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (setNewParent)
        {
            mainContainer.SetParent(parent, true);
        }
        dossierController.SelectedFieldType = DossierFieldType.Empty;
        gameObject.SetActive(false);
    }
    
    public void OnClick()
    {
        OnClicked?.Invoke();
    }
}
