/*
 * Drives the dialogue screen: it shows or hides the whole panel, types a spoken line out character
 * by character with word wrapping, and slides the answer buttons into view. Clicks from child
 * buttons and scene callbacks become Action events that a controller subscribes to, with answer
 * clicks carrying an index. Apart from the running typing coroutine, the UI keeps no dialogue
 * state. ShowUI clears the portrait and every text, so the caller shows it before pushing the
 * first line.
 */
using System;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class DialogueUI : MonoBehaviour
{
    [Header("UI settings")]
    [SerializeField] private Image characterImage;
    [SerializeField] private Animator characterAnimator;
    [SerializeField] private GameObject dialoguePanel;
    [SerializeField] private TextMeshProUGUI characterNameTextArea;
    [SerializeField] private TextMeshProUGUI dialogueLineTextArea;

    [Header("Buttons settings")]
    [SerializeField] private GameObject buttonsParent;
    [SerializeField] private List<AnswerButton> buttons;
    [SerializeField] private List<TextMeshProUGUI> buttonsTMP; // Текст ответов.
    [SerializeField] private CloseButton closeButton;
    [SerializeField] private RectTransform topButtons;
    [SerializeField] private RectTransform lowerButtons;
    [SerializeField] private Vector2 topBtnHiddenPosition;
    [SerializeField] private Vector2 topBtnVisiblePosition;
    [SerializeField] private Vector2 lowerBtnHiddenPosition;
    [SerializeField] private Vector2 lowerBtnVisiblePosition;

    [Header("Dialogue settings")]
    [SerializeField] private float textTypingSpeed = 0.01f;
    [SerializeField] private int maxCharsPerLine = 40;

    [Header("Interrogation Button")]
    [SerializeField] InterrogationButton interrogationButton;

    /// <summary>
    /// Handle of the line currently being typed; ShowNextLine stops it before starting another, so
    /// a fast click drops the rest of the old line instead of mixing two lines in one text area.
    /// </summary>
    private Coroutine typeTextCoroutine;

    public Action OnNextDialogueLineRequested;
    public Action<int> OnAnswerButtonClicked;
    public Action OnClosingButtonClicked;
    public Action OnAskAboutClueButtonClicked;
    public Action OnAskAboutSuspectButtonClicked;
    public Action OnInterrogationButtonClicked;

    /// <summary>
    /// Subscriptions follow the enabled state, so while HideUI has deactivated the object, close,
    /// interrogation and answer clicks are not forwarded; each answer button's int argument is
    /// passed on unchanged as the answer index.
    /// </summary>
    private void OnEnable()
    {
        closeButton.OnClick += OnClosingButtonClick;
        interrogationButton.OnClick += OnInterrogationButtonClick;
        foreach (var button in buttons)
            button.OnClick += OnAnswerButtonClick;
    }
    private void OnDisable()
    {
        closeButton.OnClick -= OnClosingButtonClick;
        interrogationButton.OnClick -= OnInterrogationButtonClick;
        foreach (var button in buttons)
            button.OnClick -= OnAnswerButtonClick;
    }

    public void ShowUI()
    {
        gameObject.SetActive(true);
        ResetAll();
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Raises the request for the next line; public so a scene event such as a click on the
    /// dialogue area can call it.
    /// </summary>
    public void OnDialogueAreaClicked()
    {
       OnNextDialogueLineRequested?.Invoke(); 
    }
    
    public void ShowNextLine(Sprite charSprite, string charName, string text)
    {
        if (typeTextCoroutine != null)
            StopCoroutine(typeTextCoroutine);
        
        SetTalkingCharacterSprite(charSprite);
        characterNameTextArea.text = charName;
        typeTextCoroutine = StartCoroutine(TypeText(text));
    }

    // Перенос текста по словам
    private IEnumerator TypeText(string text)
    {
        string currentText = "";
        string[] words = text.Split(' ');
        foreach (string word in words)
        {
            // Если текущее количество символов в строке больше, чем максимальное количество символов на строку, добавляем перенос строки
            if (currentText.Length - currentText.LastIndexOf("\n") + word.Length > maxCharsPerLine)
            {
                currentText += "\n";
            }

            string wordWithSpace = word + " ";

            // Функция постепенного набора текста символ за символом в окне текста.
            for (int i = 0; i < wordWithSpace.Length; i++)
            {
                char letter = wordWithSpace[i];
                currentText += letter;
                dialogueLineTextArea.text = currentText;
                // Every character, including the space added after each word, waits
                // textTypingSpeed; at the default 0.01 s, 10 words of 50 letters take about 0.6 s.
                yield return new WaitForSeconds(textTypingSpeed);
            }
        }
    }

    // Показывает панель с кнопками вариантов ответа
    public void ShowButtons()
    {
        buttonsParent.SetActive(true);

        // Snapping to the hidden position before tweening makes each call replay the same 0.4 s
        // slide with an OutBack overshoot, even if a previous tween was left partway.
        topButtons.anchoredPosition = topBtnHiddenPosition;
        topButtons.DOAnchorPos(topBtnVisiblePosition, 0.4f).SetEase(Ease.OutBack);

        lowerButtons.anchoredPosition = lowerBtnHiddenPosition;
        lowerButtons.DOAnchorPos(lowerBtnVisiblePosition, 0.4f).SetEase(Ease.OutBack);
    }
    
    // Скрывает кнопки
    public void HideButtons()
    {
        buttonsParent.SetActive(false);
    }

    public void ShowDialoguePanel()
    {
        dialoguePanel.SetActive(true);
    }

    public void HideDialoguePanel()
    {
        dialoguePanel.SetActive(false);
    }

    /// <summary>
    /// Only the first answers.Count labels are written; any extra labels keep their earlier text
    /// until ResetAll. There must be no more answers than buttonsTMP entries, or the indexing
    /// throws.
    /// </summary>
    public void SetButtonsText(List<Answer> answers)
    {
        for (int i = 0; i < answers.Count; i++)
        {
            buttonsTMP[i].text = answers[i].Text;
        }
    }

    public void OnAnswerButtonClick(int numberButton)
    {
        OnAnswerButtonClicked?.Invoke(numberButton);
    }

    // Заменяет спрайт говорящего персонажа
    public void SetTalkingCharacterSprite(Sprite sprite)
    {
            characterImage.sprite = sprite;
            characterImage.preserveAspect = true;
    }

    // Сбрасывает все элементы ui диалогов.
    private void ResetAll()
    {
        // Clears the portrait and the texts but leaves the visibility of the panel and buttons as
        // it was.
        characterImage.sprite = null;
        foreach (var button in buttonsTMP)
        {
            button.text = "";
        }
        characterNameTextArea.text = "";
        dialogueLineTextArea.text = "";
    }

    public void OnClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }

    public void OnAskAboutClueButtonClick()
    {
        OnAskAboutClueButtonClicked?.Invoke();
    }

    public void OnAskAboutSuspectButtonClick()
    {
        OnAskAboutSuspectButtonClicked?.Invoke();
    }

    public void OnInterrogationButtonClick()
    {
        OnInterrogationButtonClicked?.Invoke();
    }

    /// <summary>
    /// Sets both the button's sprite and whether it accepts clicks.
    /// </summary>
    public void SetInterrogationButtonImage(bool isAvailable)
    {
        interrogationButton.SetState(isAvailable);
    }

}
