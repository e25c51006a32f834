// The host's part: builds in code what the game's Unity scene would hold, with every serialized field set.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each builder creates objects under a parent with Obj, adds components and fills their serialized
/// fields with Set. Build then wires the pieces together and activates the whole tree once.
/// </summary>
public static class SceneBuilder
{
    // Builds the scene inactive, then activates it once: that is the scene load.
    public static GameObject Build()
    {
        var root = new GameObject("Scene");
        // While the root is inactive, components added below are not awoken or enabled, so none of
        // their Awake or OnEnable code runs on fields that are still unset.
        root.SetActive(false);

        // Every controller sits on the single GameScene object. Build later hands GameScene a
        // reference to each of them.
        var scene = Obj("GameScene", root);
        var gameScene = scene.AddComponent<GameScene>();
        var inventoryController = scene.AddComponent<InventoryController>();
        var cluesController = scene.AddComponent<CluesController>();
        var dossierController = scene.AddComponent<DossierController>();
        var inputManager = scene.AddComponent<InputManager>();
        var dialogueController = scene.AddComponent<DialogueController>();
        var varianceController = scene.AddComponent<VarianceController>();
        var interrogationController = scene.AddComponent<InterrogationController>();

        var world = Obj("World", root);
        AddCharacter(world, "Bob");
        AddCharacter(world, "Alice");
        // The Napkin is clickable through the Button that OnClick adds, and its click calls
        // TryAddToInventory on an Item whose Key is "Napkin".
        var napkin = Obj("Napkin", world);
        napkin.AddComponent<SpriteRenderer>().sprite = Art("napkin");
        napkin.AddComponent<BoxCollider2D>();
        // Set also accepts a property name such as Key, through the property's backing field.
        var item = Set(napkin.AddComponent<Item>(), "Key", "Napkin");
        OnClick(napkin, item.TryAddToInventory);

        var canvas = Obj("Canvas", root);
        canvas.AddComponent<Canvas>();

        var sceneUIObject = Obj("SceneUI", canvas);
        // onClick is null here, so this Button gets no listener. What the click does rests
        // entirely on SceneUI's own use of its inventoryButton field.
        var sceneUI = Set(sceneUIObject.AddComponent<SceneUI>(), "inventoryButton", TextButtonObject("InventoryButton", sceneUIObject, "Инвентарь", null));

        var dialogueUI = BuildDialogueUI(canvas);
        var interrogationUI = BuildInterrogationUI(canvas);

        var inventory = Obj("Inventory", canvas);
        var container = Obj("InventoryContainer", inventory);
        // The root is passed so that the clue cell template can sit under an inactive Prefabs
        // object outside the canvas.
        var cluesUI = BuildCluesUI(container, root);
        // The find-variance popup is returned through out because VarianceController needs it, and
        // the controllers are only wired further down.
        var dossierUI = BuildDossierUI(container, out var findVariancePopup);
        // Both page arrows get a bare ArrowUI with no fields set.
        Set(inventory.AddComponent<InventoryUI>(),
            "canvasGroup", inventory.AddComponent<CanvasGroup>(), "mainContainer", container.transform,
            "uiClues", cluesUI, "uiDossier", dossierUI,
            "previousPageArrow", Obj("PreviousPageArrow", inventory).AddComponent<ArrowUI>(),
            "nextPageArrow", Obj("NextPageArrow", inventory).AddComponent<ArrowUI>(),
            "closeButton", CloseButtonObject("InventoryCloseButton", inventory));

        // By this point every UI object exists, so each controller can be given its references.
        // Set writes fields directly, so no script code runs before the activation below.
        Set(gameScene, "InventoryController", inventoryController, "CluesController", cluesController,
            "DossierController", dossierController, "InputManager", inputManager, "DialogueController", dialogueController,
            "VarianceController", varianceController, "InterrogationController", interrogationController, "SceneUI", sceneUI);
        Set(inventoryController, "ui", inventory.GetComponent<InventoryUI>(), "cluesController", cluesController, "dossierController", dossierController);
        Set(cluesController, "ui", cluesUI);
        Set(dossierController, "ui", dossierUI);
        Set(dialogueController, "dialogueUI", dialogueUI);
        Set(varianceController, "popupFindVarianceUI", findVariancePopup);
        Set(interrogationController, "interrogationUI", interrogationUI);

        // This single activation stands in for the scene load: behaviours in the tree wake here,
        // and their Start calls wait for the next frame the host runs.
        root.SetActive(true);
        return root;
    }

    private static void AddCharacter(GameObject world, string key)
    {
        var go = Obj(key, world);
        var defaultSprite = Art(key + "_default");
        go.AddComponent<SpriteRenderer>().sprite = defaultSprite;
        // The same Sprite object goes to the renderer and to defaultSprite.
        var character = Set(go.AddComponent<Character>(), "key", key, "spriteRenderer", go.GetComponent<SpriteRenderer>(),
            "defaultSprite", defaultSprite, "highlightSprite", Art(key + "_highlight"));
        // A click on the character calls SpeakTo, through the Button added by OnClick.
        OnClick(go, character.SpeakTo);
        // The casts are needed because Set takes plain objects, and a method group has no type
        // until it is converted to a delegate.
        Set(go.AddComponent<PointerTrigger>(), "onEnter", (UnityAction)character.OnPointerEnter, "onExit", (UnityAction)character.OnPointerExit);
    }

    private static DialogueUI BuildDialogueUI(GameObject canvas)
    {
        var go = Obj("DialogueUI", canvas);
        var dialogueUI = go.AddComponent<DialogueUI>();
        var characterImage = Obj("CharacterImage", go);
        var dialogueArea = Obj("DialogueArea", go);
        // A click anywhere on the dialogue area calls OnDialogueAreaClicked.
        OnClick(dialogueArea, dialogueUI.OnDialogueAreaClicked);
        var answers = Obj("Answers", go);
        var top = Obj("TopAnswers", answers);
        var lower = Obj("LowerAnswers", answers);
        var buttons = new List<AnswerButton>();
        var buttonsTMP = new List<TextMeshProUGUI>();
        // Answers 0 and 1 go under TopAnswers and answers 2 and 3 under LowerAnswers. Both lists
        // are filled in the same order, so buttonsTMP[i] is the text of buttons[i], whose
        // buttonNumber is i.
        for (int i = 0; i < 4; i++)
        {
            var answer = Obj("Answer" + i, i < 2 ? top : lower);
            buttonsTMP.Add(Text("AnswerText" + i, answer, ""));
            buttons.Add(Set(answer.AddComponent<AnswerButton>(), "buttonNumber", i, "image", Image(answer, "answer"),
                "defaultSprite", Art("answer"), "highlightSprite", Art("answer_highlight")));
        }
        // These two buttons are stored in no field; they can only be reached by clicking them from
        // the host.
        TextButtonObject("AskAboutClueButton", go, "Спросить об улике", dialogueUI.OnAskAboutClueButtonClick);
        TextButtonObject("AskAboutSuspectButton", go, "Спросить о подозреваемом", dialogueUI.OnAskAboutSuspectButtonClick);
        var interrogationButton = Obj("InterrogationButton", go);
        // The image starts with the closed sprite, which is the same sprite name as closedSprite.
        Set(interrogationButton.AddComponent<InterrogationButton>(), "image", Image(interrogationButton, "interrogation_closed"),
            "closedSprite", Art("interrogation_closed"), "openedSprite", Art("interrogation_opened"), "highlightSprite", Art("interrogation_highlight"));

        // Each answer row gets a hidden and a visible position. The top row uses positive y values
        // (300 and 100) and the lower row negative ones (-300 and -100).
        return Set(dialogueUI,
            "characterImage", Image(characterImage, null), "characterAnimator", characterImage.AddComponent<Animator>(),
            "dialoguePanel", dialogueArea,
            "characterNameTextArea", Text("CharacterName", dialogueArea, ""), "dialogueLineTextArea", Text("DialogueLine", dialogueArea, ""),
            "buttonsParent", answers, "buttons", buttons, "buttonsTMP", buttonsTMP,
            "closeButton", CloseButtonObject("DialogueCloseButton", go),
            "topButtons", top.transform, "lowerButtons", lower.transform,
            "topBtnHiddenPosition", new Vector2(0, 300), "topBtnVisiblePosition", new Vector2(0, 100),
            "lowerBtnHiddenPosition", new Vector2(0, -300), "lowerBtnVisiblePosition", new Vector2(0, -100),
            "interrogationButton", interrogationButton.GetComponent<InterrogationButton>());
    }

    private static InterrogationUI BuildInterrogationUI(GameObject canvas)
    {
        var go = Obj("InterrogationUI", canvas);
        var interrogationUI = go.AddComponent<InterrogationUI>();
        TextButtonObject("ChargeButton", go, "Предъявить улику", interrogationUI.OnChargeButtonClick);
        return Set(interrogationUI, "suspectNameTextArea", Text("InterrogationName", go, ""),
            "interrogationLineTextArea", Text("InterrogationLine", go, ""),
            "closeButton", CloseButtonObject("InterrogationCloseButton", go));
    }

    private static CluesUI BuildCluesUI(GameObject container, GameObject root)
    {
        var go = Obj("CluesPage", container);
        var cluesUI = go.AddComponent<CluesUI>();
        var grid = Obj("CluesGrid", go);
        var description = Obj("CluesDescription", go);
        var empty = Obj("EmptyDescription", go);
        Text("EmptyDescriptionText", empty, "Улик пока нет");

        // The template cell lives under a Prefabs object built inactive. It therefore never wakes,
        // Screen does not print it and Find cannot reach it.
        var prefab = Obj("ClueCell", Obj("Prefabs", root, false));
        var follower = Obj("MouseFollower", go);
        // The dragged clue is a full cell of its own under MouseFollower.
        ClueCell(Obj("DraggedClue", follower));
        follower.AddComponent<UIMouseFollower>();

        // cellPrefab receives the ClueCellUI of the inactive template, not a cell on the page.
        return Set(cluesUI, "contentPanel", grid.transform, "cellPrefab", ClueCell(prefab),
            "cluesDescription", description, "emptyDescription", empty,
            "selectedClueImage", Image(Obj("ClueImage", description), null),
            "selectedClueTitle", Text("ClueTitle", description, ""), "selectedClueDesription", Text("ClueDescription", description, ""),
            "mouseFollower", follower.GetComponent<UIMouseFollower>(),
            "popupSelectButtonUI", SelectPopup("SelectEntryPopup", go));
    }

    private static ClueCellUI ClueCell(GameObject go)
    {
        // The Button goes on the cell itself, and ClueCellUI keeps it as buttonComp.
        var button = go.AddComponent<Button>();
        // The icon starts with no sprite, so it prints nothing until a sprite is assigned. The
        // borders always show cell_borders.
        var icon = Image(Obj("ClueIcon", go), null);
        var borders = Obj("Borders", go);
        Image(borders, "cell_borders");
        return Set(go.AddComponent<ClueCellUI>(), "image", icon, "borders", borders, "buttonComp", button);
    }

    private static DossierUI BuildDossierUI(GameObject container, out PopupFindVarianceUI findVariancePopup)
    {
        var go = Obj("DossierPage", container);
        var dossierUI = go.AddComponent<DossierUI>();
        var hobbies = new List<FieldUI>();
        var characteristic = new List<FieldUI>();
        for (int i = 0; i < 3; i++)
        {
            // Adding i to Hobbies_0 and Characteristic_0 relies on each group's three members
            // being consecutive values of DossierFieldType.
            hobbies.Add(Field(go, DossierFieldType.Hobbies_0 + i));
            characteristic.Add(Field(go, DossierFieldType.Characteristic_0 + i));
        }

        var bookmarks = new List<BookmarkUI>();
        // Each of the four bookmarks holds a Blackout child with its own image. The child's
        // GameObject is passed as blackoutImage, and the text sits on a further child.
        for (int i = 0; i < 4; i++)
        {
            var bookmark = Obj("Bookmark" + i, go);
            var blackout = Obj("Blackout" + i, bookmark);
            Image(blackout, "blackout");
            bookmarks.Add(Set(bookmark.AddComponent<BookmarkUI>(), "image", Image(bookmark, "bookmark"),
                "selectedSprite", Art("bookmark_selected"), "unSelectedSprite", Art("bookmark"),
                "blackoutImage", blackout, "tmp", Text("BookmarkText" + i, bookmark, "")));
        }

        var testimonies = new List<TestimonyUI>();
        // There are seven testimony slots. TestimonyUI is a plain object rather than a component,
        // holding the icon Image and the TestimonyInfoButton.
        for (int i = 0; i < 7; i++)
        {
            var button = Obj("TestimonyButton" + i, go);
            var testimony = new TestimonyUI { image = Image(Obj("TestimonyIcon" + i, button), null) };
            testimony.button = Set(button.AddComponent<TestimonyInfoButton>(), "image", Image(button, "testimony_blue"),
                "defaultBlueSprite", Art("testimony_blue"), "highlightBlueSprite", Art("testimony_blue_highlight"),
                "defaultRedSprite", Art("testimony_red"), "highlightRedSprite", Art("testimony_red_highlight"));
            testimonies.Add(testimony);
        }

        var testimonyPopup = Obj("TestimonyPopup", go);
        var testimonyContainer = Obj("TestimonyPopupContainer", testimonyPopup);
        var testimonyText = Text("TestimonyText", testimonyContainer, "");
        var popupTestimonyInfoUI = Set(testimonyPopup.AddComponent<PopupTestimonyInfoUI>(),
            "mainContainer", testimonyContainer.transform, "rectTransform", testimonyPopup.transform, "parent", testimonyPopup.transform,
            "tmp", testimonyText, "textButton", testimonyText.gameObject.AddComponent<TextButton>(),
            "clueIcon", Image(Obj("TestimonyClueIcon", testimonyContainer), null));

        var findPopup = Obj("FindVariancePopup", go);
        var findContainer = Obj("FindVarianceContainer", findPopup);
        Text("FindVarianceText", findContainer, "Найти несоответствие");
        findVariancePopup = Set(findPopup.AddComponent<PopupFindVarianceUI>(),
            "mainContainer", findContainer.transform, "rectTransform", findPopup.transform, "parent", findPopup.transform);
        // A click anywhere on the find-variance popup calls its OnClick.
        OnClick(findPopup, findVariancePopup.OnClick);

        var interrogationMark = Obj("InterrogationMark", go);
        Image(interrogationMark, "interrogation_mark");

        // The default colour is white and the variance colour red, and Screen prints a colour only
        // when it is not white. A field set to the variance colour therefore shows it on screen,
        // while default fields print text alone.
        return Set(dossierUI,
            "selectedSuspectImage", Image(Obj("SuspectImage", go), null), "suspectNameAndAge", Text("NameAndAge", go, ""),
            "suspectLikePizza", Field(go, DossierFieldType.LikePizza), "suspectDislikePizza", Field(go, DossierFieldType.DislikePizza),
            "suspectAllergy", Field(go, DossierFieldType.Allergy), "suspectOccupation", Field(go, DossierFieldType.Occupation),
            "suspectHobbies", hobbies, "suspectCharacteristic", characteristic,
            "interrogationImage", interrogationMark, "interrogationText", Text("InterrogationText", go, "Допрос доступен").gameObject,
            "defaultColor", Color.white, "varianceColor", Color.red,
            "bookmarks", bookmarks, "suspectTestimonies", testimonies, "popupTestimonyInfoUI", popupTestimonyInfoUI,
            "popupSelectButtonUI", SelectPopup("SelectSuspectPopup", go));
    }

    private static FieldUI Field(GameObject page, DossierFieldType fieldType)
    {
        // The object is named after the enum value, and its icon child gets "Icon" appended to
        // that name.
        var go = Obj(fieldType.ToString(), page);
        return new FieldUI
        {
            tmp = go.AddComponent<TextMeshProUGUI>(),
            icon = Image(Obj(fieldType + "Icon", go), null),
            textButton = Set(go.AddComponent<TextButton>(), "fieldType", fieldType, "offset", new Vector2(0, 40))
        };
    }

    private static PopupSelectEntryUI SelectPopup(string name, GameObject page)
    {
        var go = Obj(name, page);
        // "SelectEntryPopup" gives an inner container named "SelectEntryContainer", and
        // "SelectSuspectPopup" gives "SelectSuspectContainer".
        var popupContainer = Obj(name.Replace("Popup", "Container"), go);
        Text(name + "Text", popupContainer, "Выбрать");
        var popup = Set(go.AddComponent<PopupSelectEntryUI>(),
            "mainContainer", popupContainer.transform, "rectTransform", go.transform, "parent", page.transform);
        // A click anywhere on the popup object calls its OnClick.
        OnClick(go, popup.OnClick);
        return popup;
    }

    private static CloseButton CloseButtonObject(string name, GameObject parent)
    {
        var go = Obj(name, parent);
        Image(go, "close");
        return Set(go.AddComponent<CloseButton>(), "originalScale", Vector3.one);
    }

    private static Button TextButtonObject(string name, GameObject parent, string text, UnityAction onClick)
    {
        var go = Obj(name, parent);
        // The label and the Button sit on the same object, so a click on the label's object
        // reaches the Button.
        go.AddComponent<TextMeshProUGUI>().text = text;
        return OnClick(go, onClick);
    }

    private static Button OnClick(GameObject go, UnityAction onClick)
    {
        var button = go.AddComponent<Button>();
        // A null action gives a Button with no listener; it still takes part in pointer events.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    private static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        // Activity is set before parenting. Objects built with active false, such as Prefabs, keep
        // their whole subtree out of the active hierarchy.
        go.SetActive(active);
        // With false, the child keeps its local values instead of adjusting them to the parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Unlike Image, which adds to the given object, this creates a new child object to hold the
    /// text.
    /// </summary>
    private static TextMeshProUGUI Text(string name, GameObject parent, string text)
    {
        var tmp = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    private static Image Image(GameObject go, string spriteName)
    {
        var image = go.AddComponent<Image>();
        // A null name leaves the Image without a sprite, which Screen then prints nothing for.
        image.sprite = spriteName == null ? null : Art(spriteName);
        return image;
    }

    // Placeholder art for the scene's own sprites.
    private static Sprite Art(string name)
    {
        // Each call makes a new Sprite, so two calls with the same name give different objects
        // that share only the name Screen prints.
        return new Sprite { name = name };
    }

    // Sets serialized fields (private ones and [field: SerializeField] properties too) by name, as the scene file would.
    private static T Set<T>(T target, params object[] namesAndValues)
    {
        // Arguments come in name and value pairs. For example, Set(x, "ui", cluesUI) sets x's
        // field ui.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            var name = (string)namesAndValues[i];
            FieldInfo field = null;
            // DeclaredOnly makes each pass look at one type only. Climbing through the base types
            // is what lets Set reach private fields declared in a base class.
            for (var type = target.GetType(); type != null && field == null; type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // A property declared as [field: SerializeField] has no field under its own name,
                // so its backing field, named <Key>k__BackingField for Key, is tried next.
                field = type.GetField(name, flags) ?? type.GetField($"<{name}>k__BackingField", flags);
            }
            if (field == null)
                throw new ArgumentException($"{target.GetType().Name} has no field {name}");
            field.SetValue(target, namesAndValues[i + 1]);
        }
        return target;
    }
}

// The scene's pointer trigger on a character, as Unity's EventTrigger: pointer enter and exit call the methods it names.
public class PointerTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Both delegates must be set before any pointer event reaches this object, as AddCharacter
    /// does. Invoking one that is unset throws NullReferenceException.
    /// </summary>
    public UnityAction onEnter;
    public UnityAction onExit;

    public void OnPointerEnter(PointerEventData eventData) => onEnter();
    public void OnPointerExit(PointerEventData eventData) => onExit();
}
