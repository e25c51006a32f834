/*
 * Saves progress, restarts, checks that clues, testimonies and dialogue position come back, then
 * resets and checks they are gone.
 */
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void SavedProgressComesBackAfterARestartAndIsGoneAfterAReset()
    {
        TalkToAlice();
        PickUpNapkin();
        Do("save");

        Host.Start();
        // Three clues come back: Photo, Receipt and Napkin.
        Assert.Equal(3, State.CluesData.Count);
        Assert.Equal(FieldStatus.FromDialogue, Suspect("Alice").Testimonies[0].Status);
        Assert.Equal(3, State.CharacterDialogueBlockNumber["Alice"]);
        // Alice resumes at block 3, whose line this is.
        Assert.Contains("DialogueLine \"Что-то ещё? \"", Do("click Alice"));
        Assert.Contains("BookmarkText0 \"Алиса\"", Do("click DialogueCloseButton", "key InventoryToggle", "click NextPageArrow"));

        Do("reset");
        Host.Start();
        Assert.Empty(State.CluesData);
        Assert.Empty(State.DossierData);
        // After the reset the napkin is back in the scene.
        Assert.NotNull(Host.Find("Napkin"));
    }
}
