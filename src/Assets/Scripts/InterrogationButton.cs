/*
 * Image button that accepts clicks and shows hover highlighting only after SetState(true) opens
 * it; while closed it shows the closed sprite and ignores both.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class InterrogationButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Sprite closedSprite;
    [SerializeField]
    private Sprite openedSprite;
    [SerializeField]
    private Sprite highlightSprite;

    private bool isOpened;
                 
    public System.Action OnClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isOpened)
            OnClick?.Invoke();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (isOpened)
            image.sprite = highlightSprite;
    }

    /// <summary>
    /// Restores the opened sprite because hover highlighting is shown only while open.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (isOpened)
            image.sprite = openedSprite;
    }

    public void SetState(bool isOpened)
    {
        if (isOpened)
            image.sprite = openedSprite;
        else
            image.sprite = closedSprite;
        // The flag is stored after the sprite swap, so later hover and click checks use the new
        // state.
        this.isOpened = isOpened;
    }
}
