/*
 * Interrogation panel: it shows the suspect name and the current line, and turns its buttons into
 * OnChargeButtonClicked and OnClosingButtonClicked for a controller to handle.
 */
using System;
using TMPro;
using UnityEngine;

public class InterrogationUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI suspectNameTextArea;
    [SerializeField] private TextMeshProUGUI interrogationLineTextArea;
    [SerializeField] private CloseButton closeButton;

    public Action OnChargeButtonClicked;
    public Action OnClosingButtonClicked;

    /// <summary>
    /// Subscribing here and leaving in OnDisable means close clicks arrive only while the panel is
    /// active.
    /// </summary>
    private void OnEnable()
    {
        closeButton.OnClick += OnClosingButtonClick;
    }

    private void OnDisable()
    {
        closeButton.OnClick -= OnClosingButtonClick;
    }

    public void ShowUI()
    {
        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    public void SetSuspectName(string suspectName)
    {
        suspectNameTextArea.text = suspectName;
    }

    public void SetInterrogationLine(string line)
    {
        interrogationLineTextArea.text = line;
    }

    /// <summary>
    /// Nothing in this script calls it.
    /// </summary>
    public void OnChargeButtonClick()
    {
        OnChargeButtonClicked?.Invoke();
    }

    public void OnClosingButtonClick()
    {
        OnClosingButtonClicked?.Invoke();
    }
}
