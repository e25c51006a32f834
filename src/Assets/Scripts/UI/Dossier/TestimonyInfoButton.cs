/*
 * Testimony button that swaps sprites according to its status and reports left clicks by its
 * index. Setting FieldStatus picks the red sprite pair for variance or interrogation results and
 * the blue pair for anything else, and shows the default sprite at once. While the status is
 * Unknown, hover highlighting and clicks do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TestimonyInfoButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image image;
    [SerializeField] private Sprite defaultBlueSprite;
    [SerializeField] private Sprite highlightBlueSprite;
    [SerializeField] private Sprite defaultRedSprite;
    [SerializeField] private Sprite highlightRedSprite;

    /// <summary>
    /// The active sprite pair, chosen by the FieldStatus setter; both stay null until FieldStatus
    /// is first set.
    /// </summary>
    private Sprite defaultSprite;
    private Sprite highlightSprite;
    private FieldStatus fieldStatus;
    
    public Action<int> OnClick; //params: Index.
    
    /// <summary>
    /// DossierUI assigns this as the button's position in its testimony list, and OnClick passes it
    /// back.
    /// </summary>
    public int Index { get; set; } 

    public FieldStatus FieldStatus
    {
        get => fieldStatus;
        set
        {
            fieldStatus = value;
            // Variance and interrogation results share the red sprites; every other status,
            // Unknown included, gets blue.
            if (fieldStatus == FieldStatus.FromVariance || fieldStatus == FieldStatus.FromInterrogation)
            {
                defaultSprite = defaultRedSprite;
                highlightSprite = highlightRedSprite;
            }
            else
            {
                defaultSprite = defaultBlueSprite;
                highlightSprite = highlightBlueSprite;
            }
            
            image.sprite = defaultSprite;
        }
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        if (fieldStatus == FieldStatus.Unknown)
        {
            return;
        }

        // Resets to the default sprite, then reports Index; right and middle clicks, and clicks
        // while Unknown, return before this.
        image.sprite = defaultSprite;
        OnClick?.Invoke(Index);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (fieldStatus == FieldStatus.Unknown)
        {
            return;
        }
        
        // Hover shows the highlight sprite only for a known status, and pointer exit restores the
        // default.
        image.sprite = highlightSprite;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (fieldStatus == FieldStatus.Unknown)
        {
            return;
        }
        
        image.sprite = defaultSprite;
    }
}
