/*
 * Swaps a UI Image between a default and a highlight sprite as the pointer enters and leaves. On
 * click it resets the sprite and reports this button's serialized number to any OnClick
 * subscribers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnswerButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] 
    private int buttonNumber;
    [SerializeField] 
    private Image image;
    [SerializeField]
    private Sprite defaultSprite;
    [SerializeField]
    private Sprite highlightSprite;

    /// <summary>
    /// Null when nobody has subscribed; a click then only resets the sprite.
    /// </summary>
    public System.Action<int> OnClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        image.sprite = defaultSprite;
        OnClick?.Invoke(buttonNumber);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        image.sprite = highlightSprite;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        image.sprite = defaultSprite;
    }
}
