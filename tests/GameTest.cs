using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the scene that the example builds, with no saves, and plays it with the example's commands.
public abstract class GameTest
{
    /// <summary>
    /// Every test shares one prefs file and static scene state, which is why the assembly turns off
    /// parallel runs.
    /// </summary>
    protected GameTest()
    {
        // The path is set before DeleteAll so the wipe and save hit this file, and no test sees
        // another's saves.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "program-tests-playerprefs.json"));
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Host.Start();
    }

    protected static GameState State => Game.Instance.GameState;

    protected static SuspectEntry Suspect(string key) => GameScene.Instance.DossierController.GetEntryByKey(key);

    protected static ClueEntry Clue(string key) => GameScene.Instance.CluesController.GetEntryByKey(key);

    // Runs the commands as typed in the example; each must find its object. Returns the last screen.
    protected static string Do(params string[] commands)
    {
        string screen = null;
        foreach (var command in commands)
        {
            screen = Host.Run(command);
            // Failing at once on an object that isn't found keeps a test from passing on a screen
            // that never changed.
            Assert.False(screen.StartsWith("No active object") || screen.StartsWith("Unknown command"), command + ": " + screen);
        }
        return screen;
    }

    // Alice: her whereabouts (Photo) and goodbye (Receipt).
    protected static void TalkToAlice() => Do("click Alice", "click DialogueArea", "click DialogueArea", "click Answer0",
        "click DialogueArea", "click InventoryCloseButton", "click DialogueArea", "click Answer2", "click DialogueArea",
        "click InventoryCloseButton");

    // Bob: his whereabouts (Testimony_0) and his pizza (LikePizza); the dialogue stays open on his answers.
    protected static void TalkToBob() => Do("click Bob", "click DialogueArea", "click DialogueArea", "click Answer0",
        "click DialogueArea", "click DialogueArea", "click Answer1", "click DialogueArea", "click DialogueArea");

    protected static void PickUpNapkin() => Do("click Napkin", "click InventoryCloseButton");

    // Clue cells: Photo 0, Receipt 1, Napkin 2 after TalkToAlice and PickUpNapkin.
    protected static string CellOf(string clueKey) => "ClueCell(Clone)#" + Clue(clueKey).Position;

    // From the Dossier page with Bob selected: right-click a field, find a variance with a clue.
    protected static string FindVariance(string fieldButton, string clueKey, string testimonyButton = null)
    {
        // The testimony popup must be open so the right-click targets that testimony's text.
        if (testimonyButton != null)
            Do("click " + testimonyButton);
        Do("rightclick " + fieldButton, "click FindVariancePopup", "click " + CellOf(clueKey));
        // The select popup confirms the chosen clue.
        return Do("click SelectEntryPopup");
    }

    // Alice, the napkin and Bob talked through, then Bob's page of the dossier.
    protected static void OpenBobsDossier()
    {
        TalkToAlice();
        PickUpNapkin();
        TalkToBob();
        // Bookmarks follow the order suspects were met, so after Alice, Bob is Bookmark1.
        Do("click DialogueCloseButton", "key InventoryToggle", "click NextPageArrow", "click Bookmark1");
    }

    // The two variances that open Bob's interrogation.
    protected static void OpenBobsInterrogation()
    {
        OpenBobsDossier();
        FindVariance("LikePizza", "Napkin");
        FindVariance("TestimonyText", "Receipt", "TestimonyButton0");
        // The inventory is closed so Bob can be clicked in the scene.
        Do("click InventoryCloseButton");
    }
}
