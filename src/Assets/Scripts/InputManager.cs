/*
 * Handles the OnInventoryToggle input message. On a press it opens the inventory on the Clues page
 * when it is closed and hides it when it is open.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
    private InventoryController inventoryController => GameScene.Instance.InventoryController;
    private DialogueController dialogueController => GameScene.Instance.DialogueController;

    private void Update()
    {
    }

    void OnInventoryToggle(InputValue value)
    {
        // Releases are ignored, so each press toggles once.
        if (value.isPressed)
        {
           if (inventoryController.IsInventoryOpen == false)
                inventoryController.ShowInventoryUI(PageName.Clues);
            else
                inventoryController.HideInventoryUI();
        }
    }
}
