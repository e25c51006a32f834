/*
 * Raises OnClicked on every pointer click, whatever the button, and holds no state.
 */
using UnityEngine.EventSystems;
using System;
using UnityEngine;

public class ArrowUI : MonoBehaviour, IPointerClickHandler
{
    public event Action OnClicked;

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClicked?.Invoke();
    }
}
