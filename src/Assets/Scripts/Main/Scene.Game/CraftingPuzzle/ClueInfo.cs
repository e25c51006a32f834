/*
 * Holds a clue's key, title, description and its small and full sprites.
 */
using UnityEngine;

public class ClueInfo
{
    public string Key;
    public string Title;
    public string Description;
    public Sprite SmallSprite;
    public Sprite FullSprite;
}
