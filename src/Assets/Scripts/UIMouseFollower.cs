using UnityEngine;

public class UIMouseFollower: MonoBehaviour
{
    [SerializeField] private Canvas canvas;
    [SerializeField] private ClueCellUI item;

    private void Awake()
    {
        // Awake replaces the inspector values with the root's Canvas and the first ClueCellUI
        // found in children.
        canvas = transform.root.GetComponent<Canvas>();
        item = GetComponentInChildren<ClueCellUI>();
    }

    private void OnEnable()
    {
        // Snaps to the pointer on enable, so the element doesn't appear for a frame at its old
        // position before Update runs.
        transform.position = Input.mousePosition;
    }

    private void Update()
    {
        // The raw screen-space mouse position is written straight into the transform every frame.
        transform.position = Input.mousePosition;
    }
    
    public void SetData(Sprite sprite)
    {
        // The sprite is forwarded to the child ClueCellUI found in Awake.
        item.SetData(sprite);
    }

    public void Toggle(bool value)
    {
        gameObject.SetActive(value);
    }
}
