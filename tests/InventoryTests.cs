/*
 * Checks the clue inventory. It covers picking up the napkin and keeping that after a save and
 * restart, refusing a clue already held or one with no free cell, opening and closing the
 * inventory, switching pages, and selecting, moving or swapping clues by drag.
 */
using Xunit;

public class InventoryTests : GameTest
{
    [Fact]
    public void PickingUpTheNapkinPutsItInTheFirstFreeCellAndItStaysGoneAfterAReload()
    {
        var screen = Do("click Napkin");
        // With no clues held, the napkin takes cell 0 and the inventory opens on it.
        Assert.Equal(0, Clue("Napkin").Position);
        Assert.True(GameScene.Instance.InventoryController.IsInventoryOpen);
        Assert.Contains("ClueIcon [Napkin]", screen);
        // The napkin object itself leaves the scene.
        Assert.DoesNotContain("Napkin [napkin]", screen);

        Do("save");
        // Host.Start rebuilds the scene from the saved prefs.
        Host.Start();
        Assert.Null(Host.Find("Napkin"));
        Assert.Contains("Napkin", State.FoundClues);
    }

    [Fact]
    public void AClueAlreadyHeldOrAFullGridIsRefusedAndTheItemStays()
    {
        var cluesController = GameScene.Instance.CluesController;
        Assert.Equal(0, cluesController.AddClue("Photo", 1));
        // A second add of the same key returns another value than the first and adds no entry.
        Assert.Equal(1, cluesController.AddClue("Photo", 1));
        Assert.Single(State.CluesData);

        // Photo plus Clue1 to Clue9 make ten clues, and the napkin is then refused. It stays in
        // the scene and is not recorded as found.
        for (int i = 1; i < 10; i++)
            cluesController.AddClue("Clue" + i, 1);
        Do("click InventoryCloseButton");
        var screen = Do("click Napkin");
        Assert.Null(Clue("Napkin"));
        Assert.Contains("Napkin [napkin]", screen);
        Assert.DoesNotContain("Napkin", State.FoundClues);
    }

    [Fact]
    public void TheInventoryOpensByButtonAndKeyClosesAndItsArrowsSwitchPages()
    {
        var inventoryController = GameScene.Instance.InventoryController;
        var screen = Do("click InventoryButton");
        Assert.True(inventoryController.IsInventoryOpen);
        Assert.Contains("CluesPage", screen);

        screen = Do("click NextPageArrow");
        Assert.Contains("DossierPage", screen);
        Assert.DoesNotContain("CluesPage", screen);
        // The two pages wrap, so Next from the Dossier page returns to the Clues page.
        screen = Do("click NextPageArrow");
        Assert.Contains("CluesPage", screen);
        Assert.Contains("DossierPage", Do("click PreviousPageArrow"));

        screen = Do("click InventoryCloseButton");
        Assert.False(inventoryController.IsInventoryOpen);
        Assert.DoesNotContain("InventoryContainer", screen);

        Assert.Contains("CluesPage", Do("key InventoryToggle"));
        Assert.DoesNotContain("InventoryContainer", Do("key InventoryToggle"));
    }

    [Fact]
    public void SelectingAClueDescribesItAndDraggingMovesOrSwapsIt()
    {
        TalkToAlice();
        // After TalkToAlice the Photo is in cell 0 and the Receipt in cell 1.
        var screen = Do("key InventoryToggle", "click ClueCell(Clone)#0");
        Assert.Contains("ClueTitle \"Фотография\"", screen);
        Assert.Contains("ClueDescription \"Боб и Алиса у магазина напротив. На часах девять вечера.\"", screen);
        Assert.Contains("ClueImage [Photo]", screen);

        Do("drag ClueCell(Clone)#0 ClueCell(Clone)#5");
        Assert.Equal(5, Clue("Photo").Position);

        // Dragging onto a filled cell swaps the two clues, and the screen then describes the
        // dragged Receipt.
        screen = Do("drag ClueCell(Clone)#1 ClueCell(Clone)#5");
        Assert.Equal(5, Clue("Receipt").Position);
        Assert.Equal(1, Clue("Photo").Position);
        Assert.Contains("ClueTitle \"Чек\"", screen);
    }
}
