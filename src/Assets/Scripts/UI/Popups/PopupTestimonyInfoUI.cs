/*
 * Shows a text popup, with an optional clue icon, positioned against a chosen cell. Show activates
 * the object and starts a coroutine that hides the container for one frame, moves it under the
 * cell's rect at the given offset, and clears its z rotation. If setNewParent is false, the
 * container is moved straight back to parent and keeps its on-screen spot. Otherwise it stays
 * under the cell until Hide returns it. Hide also clears the text and icon.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupTestimonyInfoUI : MonoBehaviour
{
    [SerializeField] private RectTransform mainContainer;
    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private bool setNewParent;
    [SerializeField] private Transform parent;
    [SerializeField] private TextMeshProUGUI tmp;
    [SerializeField] private TextButton textButton;
    [SerializeField] private Image clueIcon;

    public TextButton TextButton => textButton;

    public void Show(RectTransform rect, Vector2 offset)
    {
        gameObject.SetActive(true);
        // The object is activated first because a coroutine cannot be started on an inactive
        // GameObject.
        SetToSelectedCell(rect, offset);
    }
    
    private void SetToSelectedCell(RectTransform entryRect, Vector2 offset)
    {
        StartCoroutine(WaitUI(entryRect, offset));
    }
    
    private IEnumerator WaitUI(RectTransform entryRect, Vector2 offset)
    {
        mainContainer.gameObject.SetActive(false);
        // Waits one frame while the container is hidden, so it is not seen at its old place before
        // being moved.
        yield return null;

        // With worldPositionStays false, anchoredPosition is measured inside the cell. For
        // example, an offset of (0, 40) sets it 40 units up from its anchor there.
        mainContainer.SetParent(entryRect, false);
        mainContainer.anchoredPosition = Vector2.zero + offset;
        mainContainer.rotation = Quaternion.Euler(mainContainer.rotation.eulerAngles.x, mainContainer.rotation.eulerAngles.y, 0);
        
        if (!setNewParent)
        {
            // worldPositionStays true keeps the position just computed while leaving the cell's
            // hierarchy.
            mainContainer.SetParent(parent, true);
        }
        
        mainContainer.gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Only in this mode is the container still under a cell, so it is returned here.
        if (setNewParent)
        {
            mainContainer.SetParent(parent, true);
        }
        
        SetText("");
        HideClueIcon();
        gameObject.SetActive(false);
    }

    public void ShowClueIcon(Sprite sprite)
    {
        clueIcon.enabled = true;
        clueIcon.sprite = sprite;
    }
    
    public void HideClueIcon()
    {
        clueIcon.enabled = false;
    }

    public void SetText(string value)
    {
        tmp.text = value;
    }

    public void SetColorText(Color color)
    {
        tmp.color = color;
    }
}
