/*
 * Opens, closes and switches the inventory's two pages, clues and dossier, by driving InventoryUI
 * and the two page controllers. Awake fixes the page order, wires the UI's arrow and close events,
 * initializes both controllers and subscribes to game events. Those events set a select mode on a
 * page and then show that page. Start hides the panel, so the inventory begins closed.
 * IsInventoryOpen follows the calls that open and close the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryController : MonoBehaviour
{
    [SerializeField]
    private InventoryUI ui;
    /// <summary>
    /// Rebuilt in Awake, so any serialized value is replaced. Index 0 is the clues controller and
    /// index 1 the dossier, which is the numbering ShowPageByIndex uses.
    /// </summary>
    [SerializeField]
    private List<IPageController> pageControllers;
    [SerializeField]
    private CluesController cluesController;
    [SerializeField]
    private DossierController dossierController;
    
    public bool IsInventoryOpen { get; private set; }

    #region Additional Controller Links
    /// <summary>
    /// Resolved through GameScene.Instance on each use. Its controllers must exist when Awake
    /// subscribes and must still be reachable in OnDestroy to unsubscribe.
    /// </summary>
    private VarianceController varianceController => GameScene.Instance.VarianceController;
    private DialogueController dialogueController => GameScene.Instance.DialogueController;
    private InterrogationController interrogationController => GameScene.Instance.InterrogationController;
    #endregion

    private void Awake()
    {
        IsInventoryOpen = false;

        pageControllers = new List<IPageController> { cluesController, dossierController };
        
        // UI events are wired before the page controllers are initialized, and subscriptions to
        // game events come last.
        PrepareUI();
        InitializePages();

        #region Adding Subscribers
        varianceController.OnFindingVariance += ShowCluesUIForVariance;
        dialogueController.OnAskAboutClue += ShowCluesUIForAskAboutClue;
        dialogueController.OnAskAboutSuspect += ShowDossierUIForAskAboutSuspect;
        interrogationController.OnOpenInventoryForCharge += ShowCluesUIForInterrogationCharge;
        #endregion

        // Both pages start in their Default mode. The event handlers below change the mode before
        // a page is shown.
        cluesController.SelectMode = ClueSelectMode.Default;
        dossierController.SelectMode = SuspectSelectMode.Default;
    }

    private void Start()
    {
        // Runs InventoryUI's closing tween, which deactivates the panel when the fade ends.
        ui.HideUI();
    }

    private void PrepareUI()
    {
        // Both arrows lead to the same handler, because InventoryUI has already computed the
        // wrapped target index.
        ui.OnNextPageRequested += ShowPageByIndex;
        ui.OnPreviousPageRequested += ShowPageByIndex;
        ui.OnClosingButtonClicked += HideInventoryUI;
    }
    private void InitializePages()
    {
        cluesController.Initialize();
        dossierController.Initialize();
    }
    private void OnDestroy()
    {
        ui.OnNextPageRequested -= ShowPageByIndex;
        ui.OnPreviousPageRequested -= ShowPageByIndex;
        ui.OnClosingButtonClicked -= HideInventoryUI;

        varianceController.OnFindingVariance -= ShowCluesUIForVariance;
        dialogueController.OnAskAboutClue -= ShowCluesUIForAskAboutClue;
        dialogueController.OnAskAboutSuspect -= ShowDossierUIForAskAboutSuspect;
        interrogationController.OnOpenInventoryForCharge -= ShowCluesUIForInterrogationCharge;
    }

    /// <summary>
    /// Opens the panel, marks it open and records the page index, then shows the requested page and
    /// hides the other. Any other page value closes the inventory again.
    /// </summary>
    public void ShowInventoryUI(PageName pageName)
    {
        ui.ShowUI();
        IsInventoryOpen = true;
        ui.CurrentPageIndex = (int)pageName;

        // Вибираємо, яку UI-сторінку показати
        switch (pageName)
        {
            case PageName.Clues:
                cluesController.ShowUI();
                dossierController.HideUI();
                break;

            case PageName.Dossier:
                dossierController.ShowUI();
                cluesController.HideUI();
                break;

            default:
                HideInventoryUI();
                break;
        }
    }

    public void HideInventoryUI()
    {
        ui.HideUI();
        IsInventoryOpen = false;
    }

    private void HideAllTabs()
    {
        cluesController.HideUI();
        dossierController.HideUI();
    }

    /// <summary>
    /// Indices outside the controller list are ignored. Otherwise every other page is hidden before
    /// the target is shown, so index 1 hides clues and shows the dossier. The panel itself and
    /// IsInventoryOpen are not touched.
    /// </summary>
    public void ShowPageByIndex(int pageIndex)
    {
        if (pageIndex < 0 || pageIndex >= pageControllers.Count)
        {
            return;
        }

        for (int i = 0; i < pageControllers.Count; i++)
        {
            if (i != pageIndex)
            {
                pageControllers[i].HideUI();
            }
        }

        ui.CurrentPageIndex = pageIndex;
        pageControllers[pageIndex].ShowUI();
    }
    public void ShowCluesUI()
    {
        dossierController.HideUI();
        cluesController.ShowUI();
        ui.CurrentPageIndex = (int)PageName.Clues;
    }
    
    public void ShowDossierUI()
    {
        cluesController.HideUI();
        dossierController.ShowUI();
        ui.CurrentPageIndex = (int)PageName.Dossier;
    }

    /// <summary>
    /// Switches to the clues page without calling ui.ShowUI or changing IsInventoryOpen, unlike the
    /// other three event handlers.
    /// </summary>
    private void ShowCluesUIForVariance()
    {
        cluesController.SelectMode = ClueSelectMode.FindVariance;
        ShowCluesUI();
    }
    
    /// <summary>
    /// The mode is set before the page is shown, so the page already has it when ShowUI refreshes
    /// and reselects.
    /// </summary>
    private void ShowCluesUIForAskAboutClue()
    {
        cluesController.SelectMode = ClueSelectMode.AskAboutClue;
        ShowInventoryUI(PageName.Clues);
    }
    
    private void ShowDossierUIForAskAboutSuspect()
    {
        dossierController.SelectMode = SuspectSelectMode.AskAboutSuspect;
        ShowInventoryUI(PageName.Dossier);
    }
    
    private void ShowCluesUIForInterrogationCharge()
    {
        cluesController.SelectMode = ClueSelectMode.Charge;
        ShowInventoryUI(PageName.Clues);
    }
}
