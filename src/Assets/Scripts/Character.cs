/*
 * Lets a scene character open a dialogue. It does nothing while another dialogue is open, and on
 * first contact it records the key in the shared game state and adds it to the dossier. It then
 * asks the dialogue controller to start and hides itself only if that call returns true. Hover
 * handlers swap the sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    [SerializeField] private string key;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private Sprite highlightSprite;

    private Dictionary<string, int> characterDialogueBlockNumber => Game.Instance.GameState.CharacterDialogueBlockNumber;
    private DialogueController dialogueController => GameScene.Instance.DialogueController;

    public string Key => key;

    public void SpeakTo()
    {
        // Если идет диалог, то не открываем новый диалог
        if (dialogueController.IsDialogueOpen)
            return;
        
        // Если это первый диалог с данным персонажем, добавляем его в Досье
        if (!characterDialogueBlockNumber.ContainsKey(key))
        {
           // Block 0 is the starting block, and the key's presence keeps the dossier from getting
           // the suspect twice.
           characterDialogueBlockNumber[key] = 0;
           GameScene.Instance.DossierController.AddSuspect(key);
        }

        // If the dialogue does not start, the character stays active, but the first-contact entry
        // made above is kept.
        if (!dialogueController.StartDialogueWithCharacter(this))
            return;
        spriteRenderer.sprite = defaultSprite;
        gameObject.SetActive(false);
    }

    public void OnPointerEnter()
    {
        spriteRenderer.sprite = highlightSprite;
    }

    public void OnPointerExit()
    {
        spriteRenderer.sprite = defaultSprite;
    }
}
