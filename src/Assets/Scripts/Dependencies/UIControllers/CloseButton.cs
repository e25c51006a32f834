/*
 * A press button that scales down while held and springs back on release. It fires OnClick only if
 * the pointer is still over it, so dragging off before releasing cancels the click.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class CloseButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Base scale for both tweens; with (1,1,1) a press shrinks the button to 0.9.
    /// </summary>
    [SerializeField]
    private Vector3 originalScale;

    private bool isPointerOver;
    
    private Tween downTween;
    private Tween upTween;
    
    public Action OnClick;

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerOver = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Kills the running tween first so two scale tweens never fight over the transform.
        downTween?.Kill();
        downTween = transform.DOScale(originalScale * 0.9f, 0.1f).SetEase(Ease.OutQuad);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        upTween?.Kill();
        upTween = transform.DOScale(originalScale, 0.2f).SetEase(Ease.OutBounce);

        if (isPointerOver)
        {
            OnClick?.Invoke();
        }
    }
}
