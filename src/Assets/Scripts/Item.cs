/*
 * Scene pickup that hands its Key and Quantity to the clues controller and removes itself once
 * everything has been taken. On Start, any item whose Key is already in the game state's
 * found-clues list is destroyed, so a collected clue stays gone.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class Item : MonoBehaviour
{
    [field: SerializeField] public int Quantity { get; private set; } = 1;
    
    [field: SerializeField] public string Key { get; private set; }

    private CluesController cluesController => GameScene.Instance.CluesController;
    
    //found clues
    private System.Collections.Generic.List<string> foundClues => Game.Instance.GameState.FoundClues;

    private void Start()
    {
        if (foundClues.Contains(Key)) //found clue
        {
            DestroyItem();
        }
    }

    public void TryAddToInventory()
    {
        // AddClue returns the quantity it could not place; any leftover stays on the item so it
        // can be picked up again.
        var quantityRemaining = cluesController.AddClue(Key, Quantity);
        
        //clue add correctly, but no more space in inventory
        
        if (quantityRemaining > 0)
        {
            Quantity = quantityRemaining;
        }
        else
        {
            DestroyItem();
            // The key is recorded only when the whole quantity was taken, so a partly collected
            // item is not treated as found by Start.
            foundClues.Add(Key);
        }
    }

    private void DestroyItem()
    {
        // The collider is turned off at once because Destroy only takes effect at the end of the
        // frame, which stops further interaction in the meantime.
        GetComponent<Collider2D>().enabled = false;
        Destroy(gameObject);
    }
}
