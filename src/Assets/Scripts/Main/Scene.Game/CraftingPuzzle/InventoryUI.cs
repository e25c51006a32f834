/*
 * Animates the inventory panel in and out and turns arrow and close clicks into requests for the
 * controller. Arrow clicks compute the neighbouring page index with wrap-around from
 * CurrentPageIndex, which the controller sets. Showing scales and fades in. Hiding first closes
 * popups on the variance, clues and dossier controllers, then scales and fades out and deactivates
 * the object when the fade ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class InventoryUI : MonoBehaviour
{
    [Header("UI Settings")]
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private Transform mainContainer;
    /// <summary>
    /// Rebuilt in Awake, so its count is the number of pages the arrows cycle through.
    /// </summary>
    [SerializeField]
    private List<IPageUI> pages;
    [SerializeField]
    private CluesUI uiClues;
    [SerializeField]
    private DossierUI uiDossier;

    [Header("Arrows")]
    [SerializeField]
    private ArrowUI previousPageArrow;
    [SerializeField]
    private ArrowUI nextPageArrow;

    public int CurrentPageIndex { get; set; }
    
    [Header("Close Button")]
    [SerializeField]
    private CloseButton closeButton;

    private Tween currentScaleTween;
    private Tween currentFadeTween;

    public Action<int> OnNextPageRequested;
    public Action<int> OnPreviousPageRequested;
    public Action OnClosingButtonClicked;
    
    #region Additional Controller Links
    private VarianceController varianceController => GameScene.Instance.VarianceController;
    private CluesController cluesController => GameScene.Instance.CluesController;
    private DossierController dossierController => GameScene.Instance.DossierController;
    #endregion
    
    private void Awake()
    {
        pages = new List<IPageUI>() { uiClues, uiDossier };
    }
    
    private void OnEnable()
    {
        // Subscribed only while enabled. HideUI deactivates this object, so arrows and the close
        // button are wired only while the panel is shown.
        previousPageArrow.OnClicked += HandlePreviousPageRequest;
        nextPageArrow.OnClicked += HandleNextPageRequest;
        closeButton.OnClick += OnClosingButtonClick;
    }

    private void OnDisable()
    {
        previousPageArrow.OnClicked -= HandlePreviousPageRequest;
        nextPageArrow.OnClicked -= HandleNextPageRequest;
        closeButton.OnClick -= OnClosingButtonClick;
    }
    
    private void HandleNextPageRequest()
    {
        // With 2 pages, index 1 moves to (1+1)%2 = 0.
        int nextPageIndex = (CurrentPageIndex + 1) % pages.Count;
        OnNextPageRequested?.Invoke(nextPageIndex);
    }

    private void HandlePreviousPageRequest()
    {
        // Adding pages.Count keeps the value non-negative before the modulo. From 0 with 2 pages
        // this gives (0-1+2)%2 = 1.
        int prevPageIndex = (CurrentPageIndex - 1 + pages.Count) % pages.Count;
        OnPreviousPageRequested?.Invoke(prevPageIndex);
    }
    
    public void ShowUI()
    {
        // Killing the tweens before showing keeps a closing fade from finishing later and
        // deactivating the panel that was just reopened.
        currentScaleTween?.Kill();
        currentFadeTween?.Kill();
        gameObject.SetActive(true);
        currentScaleTween = mainContainer.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
        currentFadeTween = canvasGroup.DOFade(1f, 0.4f);
    }

    public void HideUI()
    {
        currentScaleTween?.Kill();
        currentFadeTween?.Kill();
        // Popups are closed right away, before the closing animation starts.
        varianceController.HidePopupFindVariance();
        cluesController.HideSelectCellPopup();
        dossierController.HidePopupTestimonyInfo();
        currentScaleTween = mainContainer.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack);
        currentFadeTween = canvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
    
    public void OnClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }
}
