// The host's part of Unity: starts the scene, turns typed commands into pointer and input events, runs frames
// until nothing is pending and prints the active objects with their texts and sprites.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// The object that last got pointer enter. Hover compares against it, so hovering the same
    /// object again sends nothing, and moving to another object first sends exit to this one. Start
    /// resets it because Clear destroys whatever it pointed to.
    /// </summary>
    private static GameObject hovered;

    /// <summary>
    /// Clears the previous objects, coroutines and tweens, then builds the scene, which activates
    /// it. It then runs frames until the Start calls, coroutines and tweens begun at load have run
    /// out, so the first screen shows a settled scene.
    /// </summary>
    public static void Start()
    {
        EngineLoop.Clear();
        hovered = null;
        SceneBuilder.Build();
        EngineLoop.RunUntilIdle();
    }

    // Runs one command line and returns the screen, or a short line when the command or name is unknown.
    public static string Run(string line)
    {
        // Runs of spaces are dropped, so "  click   Bob " gives the words click and Bob. A blank
        // line gives no words and only reprints the screen.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return Screen();
        // Every command except key treats its second word as an object name. So "save Bob" fails
        // when no Bob is active, even though save ignores the word.
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        if (words.Length > 1 && target == null && words[0] != "key")
            return $"No active object named {words[1]}";
        // "drag" is left out because its own case below reports usage when either name is missing.
        if (target == null && (words[0] == "click" || words[0] == "rightclick" || words[0] == "hover"))
            return $"Usage: {words[0]} NAME";

        switch (words[0])
        {
            case "click": Click(target, PointerEventData.InputButton.Left); break;
            case "rightclick": Click(target, PointerEventData.InputButton.Right); break;
            case "hover": Hover(target); break;
            case "drag":
                // With only "drag" or "drag FROM", words[2] does not exist, so to stays null and
                // the usage line is returned.
                var to = words.Length > 2 ? Find(words[2]) : null;
                if (to == null)
                    return "Usage: drag FROM TO (both active objects)";
                Drag(target, to);
                break;
            // InventoryToggle is the only key handled; any other key reaches default and is
            // reported as unknown. The message goes to the object of the first InputManager found,
            // named as the Input System's PlayerInput names action messages.
            case "key" when words.Length > 1 && words[1] == "InventoryToggle":
                UnityEngine.Object.FindObjectOfType<InputManager>().gameObject.SendMessage("OnInventoryToggle", new InputValue(true));
                break;
            case "save": Game.Instance.SaveGame(); break;
            case "reset": Game.Instance.ResetSaves(); break;
            default: return $"Unknown command: {line.Trim()}";
        }
        // Frames run until idle, or until RunUntilIdle's frame cap, so that coroutines and tweens
        // a command started finish before the screen is printed.
        EngineLoop.RunUntilIdle();
        return Screen();
    }

    // NAME or NAME#N: the (N-th) active object of that name.
    public static GameObject Find(string spec)
    {
        // For "Bob#1", parts is ["Bob", "1"] and index is 1, so the second active Bob in walk
        // order is returned. A missing or non-numeric suffix gives index 0, and an index past the
        // last match gives null.
        var parts = spec.Split('#');
        int index = parts.Length > 1 && int.TryParse(parts[1], out int n) ? n : 0;
        // The walk also enters inactive subtrees, but the filter keeps only objects active in the
        // hierarchy.
        return EngineLoop.RootObjects.SelectMany(Descendants)
            .Where(go => go.activeInHierarchy && go.name == parts[0]).Skip(index).FirstOrDefault();
    }

    /// <summary>
    /// Depth-first, pre-order walk: the object comes first, then each child's subtree in sibling
    /// order. This order decides which match "#N" picks.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<GameObject> Descendants(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (var child in Descendants(go.transform.GetChild(i).gameObject))
                yield return child;
    }

    private static void Hover(GameObject target)
    {
        if (hovered == target)
            return;
        // Exit goes to the old object before enter goes to the new one.
        if (hovered != null)
            Send<IPointerExitHandler>(hovered, h => h.OnPointerExit(new PointerEventData()));
        hovered = target;
        Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData()));
    }

    private static void Click(GameObject target, PointerEventData.InputButton button)
    {
        // The down, up and click events share one data object that carries the button, so handlers
        // can tell a left click from a right click. Hover runs first so enter handlers fire before
        // the press.
        var data = new PointerEventData { button = button };
        Hover(target);
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
    }

    private static void Drag(GameObject from, GameObject to)
    {
        // Order: press, begin drag and one drag on the source; then frames run while the button is
        // held; then the pointer moves to the target; then release on the source, drop on the
        // target and end drag on the source.
        var data = new PointerEventData { button = PointerEventData.InputButton.Left };
        Hover(from);
        Send<IPointerDownHandler>(from, h => h.OnPointerDown(data));
        Send<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
        Send<IDragHandler>(from, h => h.OnDrag(data));
        // Lets whatever begin drag started (coroutines, tweens, Updates) run while the button is
        // held, before the release.
        EngineLoop.RunUntilIdle();
        Hover(to);
        Send<IPointerUpHandler>(from, h => h.OnPointerUp(data));
        Send<IDropHandler>(to, h => h.OnDrop(data));
        Send<IEndDragHandler>(from, h => h.OnEndDrag(data));
    }

    // As Unity's event system: the event goes to the nearest object, the target or an ancestor, that handles it.
    private static void Send<T>(GameObject target, Action<T> call) where T : class
    {
        // Walks up from the target through its parents.
        for (var t = target.transform; t != null; t = t.parent)
        {
            // Disabled Behaviours are skipped. A component that is not a Behaviour always counts
            // as a handler.
            var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour behaviour) || behaviour.enabled).ToArray();
            if (handlers.Length == 0)
                continue;
            foreach (var handler in handlers)
                call(handler);
            // Every handler on the first level that has one is called, and then the walk stops, so
            // a parent never also gets an event its child handled. If no level has a handler,
            // nothing is sent.
            return;
        }
    }

    /// <summary>
    /// Prints each root's tree, one object per line, indented two spaces per level of depth.
    /// </summary>
    public static string Screen()
    {
        var screen = new StringBuilder();
        foreach (var root in EngineLoop.RootObjects)
            Print(root, 0, screen);
        return screen.ToString();
    }

    private static void Print(GameObject go, int depth, StringBuilder screen)
    {
        // Returning here also skips the whole subtree. Checking activeSelf is enough because an
        // inactive parent has already stopped the recursion.
        if (!go.activeSelf)
            return;
        screen.Append(' ', depth * 2).Append(go.name);
        var text = go.GetComponent<TextMeshProUGUI>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            // Newlines are removed so that each object stays on one line.
            screen.Append(" \"").Append(text.text.Replace("\n", "")).Append('"');
            // The colour is printed only when it is not white; for example, a field drawn in red
            // shows its colour after the quoted text.
            if (!text.color.Equals(Color.white))
                screen.Append(" <").Append(text.color).Append('>');
        }
        var image = go.GetComponent<Image>();
        // Only an enabled Image shows its sprite. A SpriteRenderer's sprite is printed without any
        // such check.
        if (image != null && image.enabled && image.sprite != null)
            screen.Append(" [").Append(image.sprite.name).Append(']');
        var spriteRenderer = go.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null && spriteRenderer.sprite != null)
            screen.Append(" [").Append(spriteRenderer.sprite.name).Append(']');
        screen.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
            Print(go.transform.GetChild(i).gameObject, depth + 1, screen);
    }
}
