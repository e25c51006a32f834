/*
 * Runs the dossier page, which shows bookmarks for the suspects held in the shared game state.
 * Each suspect's fields are rendered into a SuspectInfo built from the entry and from lines of the
 * dossier data file. PrepareUI, called via Initialize, subscribes to the UI's bookmark, text,
 * testimony and popup events, and OnDestroy removes the same handlers. Selecting a bookmark shows
 * that suspect and, only in AskAboutSuspect mode, a popup whose button sends the suspect's key to
 * the dialogue. Clicking a known field hands the suspect and field to VarianceController, and
 * SelectedFieldType stops the same field from being opened twice in a row until the page is
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public enum SuspectSelectMode { Default, FindVariance, Interrogation, AskAboutSuspect }

public class DossierController : MonoBehaviour, IPageController
{
    [SerializeField] private DossierUI ui;
    public SuspectSelectMode SelectMode { get ; set ; }
    /// <summary>
    /// Holds the last field passed to VarianceController; HideUI resets it to Empty.
    /// </summary>
    public DossierFieldType SelectedFieldType { get; set; }

    /// <summary>
    /// Read from the game state on each access, so edits made elsewhere show up here.
    /// </summary>
    private List<SuspectEntry> data => Game.Instance.GameState.DossierData;
    public SuspectEntry SelectedEntry { get; protected set; }
    /// <summary>
    /// Set here only by SelectLastEntry; it stays after the page is hidden, so reopening returns to
    /// the same suspect.
    /// </summary>
    protected SuspectEntry LastEntry { get; set; }

    private VarianceController VarianceController => GameScene.Instance.VarianceController;

    public void Initialize()
    {
        PrepareUI();
    }

    private void OnDestroy()
    {
        CleanupUI();
    }

    public void ShowUI()
    {
        ui.Show();
        // Bookmarks are refreshed from data before the remembered suspect is selected.
        ResetSelection();
        UpdateUI();
        SelectLastEntry();
    }

    public void HideUI()
    {
        // Cleared so that the same field can be opened again after the page reopens.
        SelectedFieldType = DossierFieldType.Empty;
        ui.Hide();
    }

    private void PrepareUI()
    {
        ui.InitializePageUI();

        ui.OnBookmarkSelected += HandleBookmarkSelection;
        ui.OnTextButtonClicked += HandleTextRightClickSelection;
        ui.OnTestimonyInfoButtonClicked += HandleTestimonyInfoButtonClick;
        ui.OnPopupSelectButtonClicked += HandlePopupSelectSuspectButtonClick;
        ui.HideSelectBookmarkPopup();
    }

    private void CleanupUI()
    {
        ui.OnBookmarkSelected -= HandleBookmarkSelection;
        ui.OnTextButtonClicked -= HandleTextRightClickSelection;
        ui.OnTestimonyInfoButtonClicked -= HandleTestimonyInfoButtonClick;
        ui.OnPopupSelectButtonClicked -= HandlePopupSelectSuspectButtonClick;
    }

    private void ResetSelection()
    {
        ui.ResetSelection();
    }

    private void UpdateUI()
    {
        ui.UpdateBookmarks();
    }

    protected void SelectEntry(SuspectEntry entry)
    {
        // With no entry, the interrogation objects are hidden rather than a bookmark selected.
        if (entry != null)
        {
            ui.SelectBookmarkByEntry(entry);
        }
        else
        {
            ui.HideInterrogationGameObjects();
        }
    }

    protected void SetDescription(SuspectEntry entry)
    {
        // GetSuspectInfo builds a new SuspectInfo from the entry on each call.
        SuspectInfo info = GetSuspectInfo(entry);
        ui.SetDescription(info);
    }

    protected void SelectFirstEntry()
    {
        SuspectEntry firstEntry = GetFirstEntry();
        SelectEntry(firstEntry);
    }

    protected void SelectLastEntry()
    {
        // Falls back to the most recently added suspect only when nothing is remembered; an empty
        // list leaves it null.
        if (LastEntry == null && data.Count > 0)
        {
            LastEntry = data[data.Count - 1];

        }

        SelectEntry(LastEntry);
    }

    protected SuspectEntry GetFirstEntry()
    {
        SuspectEntry firstEntry = null;
        // Capped by the bookmark count, so entries at or beyond the last bookmark are skipped; an
        // empty list gives null.
        int minPosition = ui.Bookmarks.Count;

        foreach (var entry in data)
        {
            if (entry.Position < minPosition)
            {
                minPosition = entry.Position;
                firstEntry = entry;
            }
        }

        return firstEntry;
    }

    /// <summary>
    /// Picks the highest Position, while GetLastEntryInList returns whatever was appended last.
    /// </summary>
    public SuspectEntry GetLastEntryByPos()
    {
        SuspectEntry lastEntry = null;
        int maxPosition = -1;

        foreach (var entry in data)
        {
            if (entry.Position > maxPosition)
            {
                maxPosition = entry.Position;
                lastEntry = entry;
            }
        }

        return lastEntry;
    }

    public SuspectEntry GetLastEntryInList()
    {
        if (data.Count <= 0)
            return null;

        return data[data.Count - 1];
    }


    /// <summary>
    /// Returns the first suspect whose key is equal by string ==, or null.
    /// </summary>
    public SuspectEntry GetEntryByKey(string key)
    {
        foreach (var item in data)
        {
            if (item.Key == key)
            {
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first entry at pos, or null if there is none.
    /// </summary>
    public SuspectEntry GetEntryAtPos(int pos)
    {
        foreach (var item in data)
        {
            if (item.Position == pos)
            {
                return item;
            }
        }

        return null;
    }

    private void HandleBookmarkSelection(int cellPos)
    {
        SuspectEntry entry = GetEntryAtPos(cellPos);
        // SelectedEntry changes only when the bookmark holds a suspect; an empty bookmark just
        // resets the description.
        if (entry != null)
        {
            // Update description
            SuspectInfo info = GetSuspectInfo(entry);
            ui.SetDescription(info);

            // Set before the popup, so its button acts on this suspect.
            SelectedEntry = entry;

            TryShowPopupSelectSuspect(cellPos);
        }
        else
        {
            ui.ResetDescription();
        }
    }

    private void TryShowPopupSelectSuspect(int cellPos)
    {
        // Only AskAboutSuspect shows the popup; the FindVariance and Interrogation modes hide it
        // here.
        if (SelectMode != SuspectSelectMode.AskAboutSuspect)
        {
            ui.HideSelectBookmarkPopup();
            return;
        }

        ui.ShowSelectButtonPopup(ui.GetBookmarkByIndex(cellPos));
    }

    private void HandlePopupSelectSuspectButtonClick()
    {
        // Checked again so that a click outside AskAboutSuspect mode does nothing.
        if (SelectMode != SuspectSelectMode.AskAboutSuspect)
            return;

        GameScene.Instance.InventoryController.HideInventoryUI();
        GameScene.Instance.DialogueController.AskAbout(SelectedEntry.Key);
    }

    private void HandleTextRightClickSelection(TextButton textButton)
    {
        // Nothing happens without a selected suspect, or when the clicked field is already the one
        // handed to VarianceController.
        if (SelectedEntry == null) { return; }
        if (SelectedFieldType == textButton.FieldType) { return; }

        bool isFieldKnown = false;
        // A field counts as known once its status is not Empty. The indexed cases read items 0 to
        // 2 of the Hobbies, Characteristic and Testimonies lists. Types without a case, such as
        // Name, never open the popup.
        switch (textButton.FieldType)
        {
            case DossierFieldType.LikePizza:
                isFieldKnown = SelectedEntry.LikePizza.Status != FieldStatus.Empty;
                break;

            case DossierFieldType.DislikePizza:
                isFieldKnown = SelectedEntry.DislikePizza.Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Allergy:
                isFieldKnown = SelectedEntry.Allergy.Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Occupation:
                isFieldKnown = SelectedEntry.Occupation.Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Hobbies_0:
                isFieldKnown = SelectedEntry.Hobbies[0].Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Hobbies_1:
                isFieldKnown = SelectedEntry.Hobbies[1].Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Hobbies_2:
                isFieldKnown = SelectedEntry.Hobbies[2].Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Characteristic_0:
                isFieldKnown = SelectedEntry.Characteristic[0].Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Characteristic_1:
                isFieldKnown = SelectedEntry.Characteristic[1].Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Characteristic_2:
                isFieldKnown = SelectedEntry.Characteristic[2].Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Testimony_0:
                isFieldKnown = SelectedEntry.Testimonies[0].Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Testimony_1:
                isFieldKnown = SelectedEntry.Testimonies[1].Status != FieldStatus.Empty;
                break;

            case DossierFieldType.Testimony_2:
                isFieldKnown = SelectedEntry.Testimonies[2].Status != FieldStatus.Empty;
                break;

            default:
                isFieldKnown = false;
                break;
        }

        if (isFieldKnown)
        {
            // Recording the field blocks a repeat click on it until another field is chosen or the
            // page is hidden.
            SelectedFieldType = textButton.FieldType;

            // Suspect and field are set on VarianceController before its popup is shown at the
            // button's rect plus Offset.
            VarianceController.CurrentSuspect = SelectedEntry;
            VarianceController.FieldType = textButton.FieldType;
            VarianceController.ShowPopupFindVariance(textButton.gameObject.GetComponent<RectTransform>(), textButton.Offset);
        }
    }

    public void AddSuspect(string key)
    {
        // Not add the same suspect
        foreach (var suspectEntry in data)
        {
            if (suspectEntry.Key == key) { return; }
        }

        // Position equals the current count, so with three suspects the new one goes to position
        // 3; the name is marked as learned from dialogue.
        var newEntry = new SuspectEntry(data.Count, key);
        newEntry.ChangeFieldStatus(DossierFieldType.Name, FieldStatus.FromDialogue);
        data.Add(newEntry);
    }

    public string GetSuspectName(string key)
    {
        foreach (var line in Game.Instance.DossierDataFile)
        {
            var parts = line.Split(';');
            var fullFieldKey = parts[0];

            // Substring match on the key field; e.g. key "x" looks for "x_Name_rus". The first
            // matching line wins and its value is trimmed; null is returned if no line matches.
            if (fullFieldKey.Contains($"{key}_{DossierFieldType.Name}_rus"))
            {
                return parts[1].Trim();
            }
        }
        return null;
    }

    public SuspectInfo GetSuspectInfo(SuspectEntry suspectEntry)
    {
        // Texts are copied from the entry as they are, and sprites are loaded from Resources by
        // key and status.
        SuspectInfo suspectInfo = new SuspectInfo();

        suspectInfo.Key = suspectEntry.Key;
        suspectInfo.Name = suspectEntry.Name.Text;
        suspectInfo.Age = suspectEntry.Age.Text;

        suspectInfo.Occupation.text = suspectEntry.Occupation.Text;
        // Field icons come from the clue that filled them: they load from CluesIcons by ClueKey
        // only for FromVariance and are null otherwise. The same rule repeats below for each field
        // and list item.
        if (suspectEntry.Occupation.Status != FieldStatus.FromVariance)
        {
            suspectInfo.Occupation.clueIcon = null;
        }
        else
        {
            suspectInfo.Occupation.clueIcon = Resources.Load<Sprite>("CluesIcons/" + suspectEntry.Occupation.ClueKey);
        }
        
        suspectInfo.LikePizza.text = suspectEntry.LikePizza.Text;
        if (suspectEntry.LikePizza.Status != FieldStatus.FromVariance)
        {
            suspectInfo.LikePizza.clueIcon = null;
        }
        else
        {
            suspectInfo.LikePizza.clueIcon = Resources.Load<Sprite>("CluesIcons/" + suspectEntry.LikePizza.ClueKey);
        }
        
        suspectInfo.DislikePizza.text = suspectEntry.DislikePizza.Text;
        if (suspectEntry.DislikePizza.Status != FieldStatus.FromVariance)
        {
            suspectInfo.DislikePizza.clueIcon = null;
        }
        else
        {
            suspectInfo.DislikePizza.clueIcon = Resources.Load<Sprite>("CluesIcons/" + suspectEntry.DislikePizza.ClueKey);
        }
        
        suspectInfo.Allergy.text = suspectEntry.Allergy.Text;
        if (suspectEntry.Allergy.Status != FieldStatus.FromVariance)
        {
            suspectInfo.Allergy.clueIcon = null;
        }
        else
        {
            suspectInfo.Allergy.clueIcon = Resources.Load<Sprite>("CluesIcons/" + suspectEntry.Allergy.ClueKey);
        }
        

        // One FieldInfo is built per item and appended in list order, so the info lists match the
        // entry's counts.
        for (int i = 0; i < suspectEntry.Hobbies.Count; i++)
        {
            var fieldInfo = new SuspectInfo.FieldInfo();
            fieldInfo.text = suspectEntry.Hobbies[i].Text;
            if (suspectEntry.Hobbies[i].Status != FieldStatus.FromVariance)
            {
                fieldInfo.clueIcon = null;
            }
            else
            {
                fieldInfo.clueIcon = Resources.Load<Sprite>("CluesIcons/" + suspectEntry.Hobbies[i].ClueKey);
            }
            suspectInfo.Hobbies.Add(fieldInfo);
        }

        for (int i = 0; i < suspectEntry.Characteristic.Count; i++)
        {
            var fieldInfo = new SuspectInfo.FieldInfo();
            fieldInfo.text = suspectEntry.Characteristic[i].Text;
            if (suspectEntry.Characteristic[i].Status != FieldStatus.FromVariance)
            {
                fieldInfo.clueIcon = null;
            }
            else
            {
                fieldInfo.clueIcon = Resources.Load<Sprite>("CluesIcons/" + suspectEntry.Characteristic[i].ClueKey);
            }
            suspectInfo.Characteristic.Add(fieldInfo);
        }

        for (int i = 0; i < suspectEntry.Testimonies.Count; i++)
        {
            var testimonyInfo = new SuspectInfo.TestimonyInfo();
            testimonyInfo.testimonyIcon = null;
            testimonyInfo.fieldStatus = suspectEntry.Testimonies[i].Status;
            // Empty testimonies get the shared unknown icon, and the other three statuses look up
            // a per-testimony icon name in the data file; any other status leaves the icon null.
            switch (suspectEntry.Testimonies[i].Status)
            {
                case FieldStatus.Empty:
                    testimonyInfo.testimonyIcon = Resources.Load<Sprite>("TestimonyIcons/unknown_icon");
                    break;

                case FieldStatus.FromDialogue:
                    testimonyInfo.testimonyIcon = Resources.Load<Sprite>("TestimonyIcons/" + GetTestimonyIconName(suspectEntry.Key, i));
                    break;

                case FieldStatus.FromVariance:
                    testimonyInfo.testimonyIcon = Resources.Load<Sprite>("TestimonyIcons/" + GetTestimonyIconName(suspectEntry.Key, i));
                    break;

                case FieldStatus.FromInterrogation:
                    testimonyInfo.testimonyIcon = Resources.Load<Sprite>("TestimonyIcons/" + GetTestimonyIconName(suspectEntry.Key, i));
                    break;
            }

            suspectInfo.Testimonies.Add(testimonyInfo);
        }

        suspectInfo.IsInterrogationAvailable = suspectEntry.IsInterrogationAvailable;
        // Suspects open to interrogation use the sprite with the "_interrogation" suffix.
        if (suspectEntry.IsInterrogationAvailable)
        {
            suspectInfo.Sprite = Resources.Load<Sprite>("SuspectIcons/" + suspectEntry.Key + "_interrogation");
        }
        else
        {
            suspectInfo.Sprite = Resources.Load<Sprite>("SuspectIcons/" + suspectEntry.Key);
        }

        return suspectInfo;
    }

    private string GetTestimonyIconName(string suspectKey, int numberTestimony)
    {
        // E.g. suspect "x" with testimony 1 gives "x_Testimony_1_iconName". It is matched as a
        // substring, the first matching line wins and its value is trimmed; null is returned if
        // nothing matches.
        string keyIconName = $"{suspectKey}_Testimony_{numberTestimony}_iconName";

        foreach (var line in Game.Instance.DossierDataFile)
        {
            var parts = line.Split(';');
            var fullKeyIconName = parts[0];

            if (fullKeyIconName.Contains(keyIconName))
            {
                return parts[1].Trim();
            }
        }
        return null;
    }

    public string GetFieldTextFromData(string key)
    {
        foreach (var line in Game.Instance.DossierDataFile)
        {
            var parts = line.Split(';');
            var fullFieldKey = parts[0];

            // Substring match on the raw key; the value is returned untrimmed, or null when no
            // line matches.
            if (fullFieldKey.Contains($"{key}"))
            {
                return parts[1];
            }
        }

        return null;
    }

    private void HandleTestimonyInfoButtonClick(int index)
    {
        // Out-of-range indexes and unknown testimonies are ignored.
        if (index < 0 || index >= SelectedEntry.Testimonies.Count) { return; }
        if (SelectedEntry.Testimonies[index].Status == FieldStatus.Empty) { return; }

        string text = SelectedEntry.Testimonies[index].Text;
        // The icon comes from the clue key stored on the testimony.
        Sprite icon = Resources.Load<Sprite>("CluesIcons/" + SelectedEntry.Testimonies[index].ClueKey);
        FieldStatus fieldStatus = SelectedEntry.Testimonies[index].Status;
        // Index 2 yields "Testimony_2", which is parsed to the matching enum value.
        DossierFieldType fieldType = GetDossierFieldType($"Testimony_{index}");

        ui.ShowPopupTestimonyInfo(index, fieldType, fieldStatus, text, icon);
    }

    DossierFieldType GetDossierFieldType(string field)
    {
        // Parsing ignores case; on failure a warning is logged and Empty is returned.
        if (System.Enum.TryParse(field, true, out DossierFieldType result))
        {
            return result;
        }

        Debug.LogWarning("Unhandled field: " + field);
        return DossierFieldType.Empty;
    }

    public void HidePopupTestimonyInfo()
    {
        ui.HidePopupTestimonyInfo();
    }
}
