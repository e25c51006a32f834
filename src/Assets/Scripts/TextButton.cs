/*
 * Clickable text field tagged with a dossier field type and an offset; a right click raises
 * OnRightMouseBtnClicked with the button itself, and other mouse buttons are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TextButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private DossierFieldType fieldType;
    [SerializeField] private Vector2 offset;

    public DossierFieldType FieldType
    {
        get => fieldType;
        set => fieldType = value;
    }
    
    public Vector2 Offset => offset;
    
    public event Action<TextButton> OnRightMouseBtnClicked;
    
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            OnRightMouseBtnClicked?.Invoke(this);
        }
    }
}
