/*
 * In-scene HUD whose inventory button opens the inventory on its Clues page through the inventory
 * controller. The click listener is added on enable and removed on disable, so it never fires
 * while the HUD is inactive. Show and Hide just switch the object on and off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SceneUI : MonoBehaviour
{
    [SerializeField] private Button inventoryButton;
    [SerializeField] private Button mapButton;
    
    private InventoryController inventoryController => GameScene.Instance.InventoryController; 
    
    public Action OnInventoryOpenRequested;
    public Action OnMapOpenRequested;

    private void OnEnable()
    { 
        inventoryButton.onClick.AddListener(OnInventoryButtonClick);
    }

    private void OnDisable()
    {
        inventoryButton.onClick.RemoveListener(OnInventoryButtonClick);
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnInventoryButtonClick()
    {
        inventoryController.ShowInventoryUI(PageName.Clues);
    }
    
}
