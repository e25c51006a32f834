/*
 * Dossier page view that shows one suspect's details, the bookmark row used to pick suspects and
 * per-testimony buttons, and turns user input into events. OnEnable subscribes to every bookmark,
 * text field, testimony button and the select popup, and OnDisable removes the same handlers and
 * closes the popups, so input only reaches OnBookmarkSelected, OnTextButtonClicked,
 * OnTestimonyInfoButtonClicked and OnPopupSelectButtonClicked while the page is enabled. Data
 * flows one way: the DossierController supplies entries and filtered SuspectInfo, and
 * SetDescription and the bookmark updaters copy them into the widgets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

/// <summary>
/// One text field of the dossier: its label, the clue icon beside it, and the TextButton that
/// reports right clicks on it.
/// </summary>
[Serializable]
public class FieldUI
{
    public TextMeshProUGUI tmp;
    public Image icon;
    public TextButton textButton;
}

/// <summary>
/// One testimony slot: the image showing its icon and the button that opens its detail popup by
/// index.
/// </summary>
[Serializable]
public class TestimonyUI
{
    public Image image;
    public TestimonyInfoButton button;
}

public class DossierUI : MonoBehaviour, IPageUI
{
    [Header("Selected Suspect Info")]
    [SerializeField] private Image selectedSuspectImage;
    [SerializeField] private TextMeshProUGUI suspectNameAndAge;
    [SerializeField] private FieldUI suspectLikePizza;
    [SerializeField] private FieldUI suspectDislikePizza;
    [SerializeField] private FieldUI suspectAllergy;
    [SerializeField] private FieldUI suspectOccupation;
    /// <summary>
    /// SetDescription indexes these slot lists by the suspect's list positions, so each must hold
    /// at least as many slots as the suspect has items, or indexing throws.
    /// </summary>
    [SerializeField] private List<FieldUI> suspectHobbies;
    [SerializeField] private List<FieldUI> suspectCharacteristic;
    [SerializeField] private GameObject interrogationImage;
    [SerializeField] private GameObject interrogationText;

    [Header("Fields Colors")]
    [SerializeField] private Color defaultColor;
    [SerializeField] private Color varianceColor;

    //bookmarks
    [Header("Bookmarks")]
    [SerializeField] private List<BookmarkUI> bookmarks;
    
    //testimonies
    [Header("Testimony")]
    [SerializeField] private List<TestimonyUI> suspectTestimonies;
    /// <summary>
    /// A single popup shared by all testimonies; ShowPopupTestimonyInfo moves it to whichever
    /// button was clicked.
    /// </summary>
    [SerializeField] private PopupTestimonyInfoUI popupTestimonyInfoUI;

    [Header("Popup Select Suspect")]
    [SerializeField] private PopupSelectEntryUI popupSelectButtonUI;

    //delegates
    public System.Action<int> OnBookmarkSelected; 
    public System.Action<TextButton> OnTextButtonClicked;
    /// <summary>
    /// Receives the testimony slot index assigned in OnEnable.
    /// </summary>
    public System.Action<int> OnTestimonyInfoButtonClicked;
    public System.Action OnPopupSelectButtonClicked;
    
    private DossierController DossierController => GameScene.Instance.DossierController;
    private VarianceController VarianceController => GameScene.Instance.VarianceController;

    /// <summary>
    /// Bookmark last chosen through HandleBookmarkSelection; it is deselected when a different
    /// bookmark is clicked next.
    /// </summary>
    public BookmarkUI CurrentSelectedBookmark { get; set; }
    public List<BookmarkUI> Bookmarks => bookmarks;
    
    
    /// <summary>
    /// Hides any find-variance popup left open, then subscribes to each child widget; every
    /// subscription has a matching removal in OnDisable, so enable and disable cycles do not stack
    /// handlers.
    /// </summary>
    private void OnEnable()
    {
        VarianceController.HidePopupFindVariance();
        popupSelectButtonUI.OnClicked += HandleSelectButtonClick;
        foreach (BookmarkUI bookmark in bookmarks)
        {
            bookmark.OnClicked += HandleBookmarkSelection;
        }

        suspectLikePizza.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        suspectDislikePizza.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        suspectAllergy.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        suspectOccupation.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        
        foreach (FieldUI fieldUI in suspectHobbies)
        {
            fieldUI.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        }
        
        foreach (FieldUI fieldUI in suspectCharacteristic)
        {
            fieldUI.textButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        }

        // Testimony buttons are numbered here on every enable, so the int they report matches
        // their position in suspectTestimonies.
        for (var i = 0; i < suspectTestimonies.Count; i++)
        {
            suspectTestimonies[i].button.Index = i;
            suspectTestimonies[i].button.OnClick += HandleTestimonyInfoButtonClick;
        }
    }

    private void OnDisable()
    {
        VarianceController.HidePopupFindVariance();
        popupSelectButtonUI.OnClicked -= HandleSelectButtonClick;
        // Hiding the select popup also resets DossierController.SelectMode to Default, so leaving
        // the page drops any pending selection mode.
        HideSelectBookmarkPopup();
        foreach (BookmarkUI bookmark in bookmarks)
        {
            bookmark.OnClicked -= HandleBookmarkSelection;
        }
        
        suspectLikePizza.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        suspectDislikePizza.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        suspectAllergy.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        suspectOccupation.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        
        foreach (FieldUI fieldUI in suspectHobbies)
        {
            fieldUI.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        }
        
        foreach (FieldUI fieldUI in suspectCharacteristic)
        {
            fieldUI.textButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        }
        
        foreach (TestimonyUI testimonyUI in suspectTestimonies)
        {
            testimonyUI.button.OnClick -= HandleTestimonyInfoButtonClick;
        }
        
        // This also unsubscribes the popup's text button, which is wired only while a testimony
        // popup is open.
        HidePopupTestimonyInfo();
    }

    /// <summary>
    /// Gives each bookmark its list position as its Index.
    /// </summary>
    public void InitializePageUI()
    {
        for (var i = 0; i < bookmarks.Count; i++)
        {
            bookmarks[i].Index = i;
        }
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Refreshes every bookmark slot from the controller's entries, one position at a time.
    /// </summary>
    public void UpdateBookmarks()
    {
        for(var i = 0; i < bookmarks.Count; i++)
        {
            UpdateOneBookmarkByIndex(i);
        }
    }

    /// <summary>
    /// Out-of-range indexes are ignored. A position with no entry gets an empty slot; otherwise the
    /// entry goes to UpdateOneBookmarkByEntry, which picks the slot by entry.Position rather than
    /// by index.
    /// </summary>
    public void UpdateOneBookmarkByIndex(int index)
    {
        if (index >= bookmarks.Count || index < 0)
        {
            return;
        }
        
        //getting original entry (without modifications)
        var entry = DossierController.GetEntryAtPos(index);
        if (entry == null)
        {
            bookmarks[index].ResetData();
            return;
        }
            
        //getting filtered suspect info
        UpdateOneBookmarkByEntry(entry);
    }

    /// <summary>
    /// The bookmark shows the suspect's name only when the filtered info has a sprite and is reset
    /// otherwise, so a suspect without a sprite appears as an empty slot.
    /// </summary>
    public void UpdateOneBookmarkByEntry(SuspectEntry entry)
    {
        if (entry.Position >= bookmarks.Count || entry.Position < 0)
        {
            return;
        }
            
        //getting filtered suspect info
        var suspectInfo = DossierController.GetSuspectInfo(entry);
        if (suspectInfo.Sprite != null)
        {
            bookmarks[entry.Position].SetData(suspectInfo.Name);
        }
        else
        {
            bookmarks[entry.Position].ResetData();
        }
    }

    /// <summary>
    /// There is no range check here, unlike the update methods; the entry's Position must lie
    /// within the bookmark list.
    /// </summary>
    public void SelectBookmarkByEntry(SuspectEntry entry)
    {
        bookmarks[entry.Position].Select();
    }

    public void DeselectBookmarkByIndex(int index)
    {
        bookmarks[index].Deselect();
    }

    /// <summary>
    /// Clears the detail panel and deselects every bookmark; CurrentSelectedBookmark keeps its
    /// value.
    /// </summary>
    public void ResetSelection()
    {
        ResetDescription();
        DeselectAllCells();
    }
    
    protected void DeselectAllCells()
    {
        foreach (BookmarkUI cell in bookmarks)
        {
            cell.Deselect();
        }
    }

    /// <summary>
    /// Blanks the portrait and all text; icons, text colours and testimony images are not touched
    /// here.
    /// </summary>
    public void ResetDescription()
    {
        //setting ui fields image
        selectedSuspectImage.sprite = null;
        
        //setting text fields
        suspectNameAndAge.text = "";
        suspectLikePizza.tmp.text = "";
        suspectDislikePizza.tmp.text = "";
        suspectAllergy.tmp.text = "";
        suspectOccupation.tmp.text = "";
        foreach (var hobby in suspectHobbies)
        {
            hobby.tmp.text = "";
        }
        foreach (var characteristic in suspectCharacteristic)
        {
            characteristic.tmp.text = "";
        }
        
        interrogationText.SetActive(false);
    }
    
    /// <summary>
    /// Fills the panel from one SuspectInfo. Name and age are joined only when Age is non-empty:
    /// Name "X" with Age "34" gives "X, 34", an empty Age shows just "X", and a null Name with no
    /// age shows nothing.
    /// </summary>
    public void SetDescription(SuspectInfo suspect)
    {
        //setting ui fields image
        selectedSuspectImage.sprite = suspect.Sprite;
        // Keeps the portrait's proportions inside the image rect instead of stretching it.
        selectedSuspectImage.preserveAspect = true;
        
        //setting text fields
        if (suspect.Age != null && suspect.Age != "")
        {
            suspectNameAndAge.text = suspect.Name + ", " + suspect.Age;
        }
        else
        {
            suspectNameAndAge.text = suspect.Name ?? "";
        }

        SetFieldInfo(suspectLikePizza, suspect.LikePizza);
        SetFieldInfo(suspectDislikePizza, suspect.DislikePizza);
        SetFieldInfo(suspectAllergy, suspect.Allergy);
        SetFieldInfo(suspectOccupation, suspect.Occupation);
        
        //displays hobbies
        for (var i = 0; i < suspect.Hobbies.Count; i++)
        {
            // Only the first Hobbies.Count slots are written, and the remaining slots keep their
            // previous text.
            SetFieldInfo(suspectHobbies[i], suspect.Hobbies[i]);
        }
        
        //displays characteristics
        for (var i = 0; i < suspect.Characteristic.Count; i++)
        {
            SetFieldInfo(suspectCharacteristic[i], suspect.Characteristic[i]);
        }
        
        //displays testimonies
        for (var i = 0; i < suspect.Testimonies.Count; i++)
        {
            // The same slot-count rule holds here: suspectTestimonies needs at least
            // Testimonies.Count entries.
            SetTestimonyInfo(suspectTestimonies[i], suspect.Testimonies[i]);
        }
        
        // The interrogation image and text are shown together only when the suspect can be
        // interrogated.
        interrogationImage.SetActive(suspect.IsInterrogationAvailable);
        interrogationText.SetActive(suspect.IsInterrogationAvailable);
    }

    /// <summary>
    /// A field with a clue icon shows that icon and uses varianceColor for its text; a null icon
    /// hides the icon and uses defaultColor.
    /// </summary>
    private void SetFieldInfo(FieldUI fieldUI, SuspectInfo.FieldInfo fieldInfo)
    {
        //set text
        fieldUI.tmp.text = fieldInfo.text;

        //set if is found by player
        if (fieldInfo.clueIcon == null)
        {
            //set no found
            fieldUI.icon.enabled = false;
            fieldUI.tmp.color = defaultColor;
        }
        else
        {
            //set found
            fieldUI.icon.enabled = true;
            fieldUI.icon.sprite = fieldInfo.clueIcon;
            fieldUI.tmp.color = varianceColor;
        }
    }
    
    private void SetTestimonyInfo(TestimonyUI testimonyUI, SuspectInfo.TestimonyInfo testimonyInfo)
    {
        testimonyUI.image.sprite = testimonyInfo.testimonyIcon;
        // Setting FieldStatus also makes the button pick its red or blue sprite pair.
        testimonyUI.button.FieldStatus = testimonyInfo.fieldStatus;
    }
    
    /// <summary>
    /// Null bookmarks and bookmarks not in this page's list are ignored. The previous selection is
    /// deselected only when a different bookmark is clicked. Then the list position, not
    /// BookmarkUI.Index, is reported through OnBookmarkSelected.
    /// </summary>
    private void HandleBookmarkSelection(BookmarkUI bookmark)
    {
        if (bookmark == null) 
        {
            return;
        }

        var index = bookmarks.IndexOf(bookmark);
        if (index == -1)
        {
            return;
        }
        
        if (bookmark != CurrentSelectedBookmark)
        {
            CurrentSelectedBookmark?.Deselect();
        }
        CurrentSelectedBookmark = bookmark;
        OnBookmarkSelected?.Invoke(index);
    }

    public BookmarkUI GetBookmarkByIndex(int index)
    {
        return bookmarks[index];
    }
    
    private void HandleTextRightClickSelection(TextButton textButton)
    {
        OnTextButtonClicked?.Invoke(textButton);
    }
    
    private void HandleTestimonyInfoButtonClick(int index)
    {
        OnTestimonyInfoButtonClicked?.Invoke(index);
    }
    
    /// <summary>
    /// Anchors the shared popup to the clicked testimony button with no offset. It routes the
    /// popup's text button into the same right-click path as the dossier fields and tags it with
    /// fieldType, so the handler knows which field was clicked. Text from dialogue uses
    /// defaultColor with no icon; any other status uses varianceColor and shows clueIcon.
    /// </summary>
    public void ShowPopupTestimonyInfo(int index,DossierFieldType fieldType, FieldStatus status, string text, Sprite clueIcon)
    {
        RectTransform rect = suspectTestimonies[index].button.GetComponent<RectTransform>();
        popupTestimonyInfoUI.Show(rect, Vector2.zero);
        // A handler is added on every show and HidePopupTestimonyInfo removes one, so each show
        // should be paired with a hide to keep exactly one handler.
        popupTestimonyInfoUI.TextButton.OnRightMouseBtnClicked += HandleTextRightClickSelection;
        popupTestimonyInfoUI.SetText(text);
        popupTestimonyInfoUI.TextButton.FieldType = fieldType;
      
        if (status == FieldStatus.FromDialogue)
        {
            popupTestimonyInfoUI.SetColorText(defaultColor);
            popupTestimonyInfoUI.HideClueIcon();
        }
        else
        {
            popupTestimonyInfoUI.SetColorText(varianceColor);
            popupTestimonyInfoUI.ShowClueIcon(clueIcon);
        }
    }

    public void HidePopupTestimonyInfo()
    {
        popupTestimonyInfoUI.TextButton.OnRightMouseBtnClicked -= HandleTextRightClickSelection;
        popupTestimonyInfoUI.Hide();
    }

    public void ShowSelectButtonPopup(BookmarkUI selectedBookmark)
    {
        // Positions the select popup on the chosen bookmark's RectTransform.
        popupSelectButtonUI.Show(selectedBookmark.GetComponent<RectTransform>());
    }

    public void HideSelectBookmarkPopup()
    {
        // Besides hiding the popup, this puts the controller back in Default select mode.
        DossierController.SelectMode = SuspectSelectMode.Default;
        popupSelectButtonUI.Hide();
    }

    private void HandleSelectButtonClick()
    {
        OnPopupSelectButtonClicked?.Invoke();
    }

    /// <summary>
    /// Hides both interrogation widgets whatever suspect is shown.
    /// </summary>
    public void HideInterrogationGameObjects()
    {
        interrogationText.SetActive(false);
        interrogationImage.SetActive(false);
    }
}
