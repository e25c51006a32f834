/*
 * Plays Alice's and Bob's dialogues through Host commands and checks both the printed screen and
 * the game objects behind it. The tests cover hover, answers, clues handed out, the end of a
 * speech, a refused answer button, reading a block by its key, and asking Bob about a clue or a
 * suspect. Screen checks search for an object name followed by its quoted text or its bracketed
 * image.
 */
using System;
using System.IO;
using Xunit;

public class DialogueTests : GameTest
{
    [Fact]
    public void TalkingToAliceAddsHerToTheDossierAndHerAnswersLeadToBlocksThatGiveCluesAndEndTheSpeech()
    {
        // A click with no name returns only its usage line, so the whole reply is compared, not
        // searched.
        Assert.Equal("Usage: click NAME", Host.Run("click"));
        // Hovering another object is what returns Alice to her default sprite.
        Assert.Contains("Alice [Alice_highlight]", Do("hover Alice"));
        Assert.Contains("Alice [Alice_default]", Do("hover Bob"));

        var screen = Do("click Alice");
        // The first line belongs to Дэн, not Alice, yet the click already fills her dossier name.
        Assert.Contains("CharacterName \"Дэн\"", screen);
        Assert.Equal("Алиса", Suspect("Alice").Name.Text);

        // Two clicks on DialogueArea page through the opening lines and reach the answers.
        screen = Do("click DialogueArea", "click DialogueArea");
        Assert.Contains("AnswerText0 \"Что вы видели вчера вечером?\"", screen);

        screen = Do("click Answer0");
        // The expected line keeps its trailing space, so the match is exact to the last character.
        Assert.Contains("DialogueLine \"Около девяти я видела Боба у магазина напротив. Вот фото. \"", screen);
        Assert.Equal(FieldStatus.FromDialogue, Suspect("Alice").Testimonies[0].Status);

        // The clue arrives only when the line after the answer is clicked through, and the
        // inventory then opens on its description.
        screen = Do("click DialogueArea");
        Assert.NotNull(Clue("Photo"));
        Assert.Contains("ClueTitle \"Фотография\"", screen);

        // Closing the inventory returns to the same speech, where Answer2 leads to the goodbye
        // block that gives the Receipt and ends it.
        screen = Do("click InventoryCloseButton", "click DialogueArea", "click Answer2", "click DialogueArea");
        Assert.NotNull(Clue("Receipt"));
        Assert.False(GameScene.Instance.DialogueController.IsDialogueOpen);
        Assert.DoesNotContain("DialogueUI", screen);
        Assert.Contains("Alice [Alice_default]", screen);
        // The goodbye block's NextDialogueBlockNumber is 3, so her next talk starts at block 3.
        Assert.Equal(3, State.CharacterDialogueBlockNumber["Alice"]);
    }

    [Fact]
    public void AnAnswerButtonWithNoAnswerIsRefusedAndTheCloseButtonEndsTheSpeech()
    {
        var answers = Do("click Bob", "click DialogueArea", "click DialogueArea");
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        // Bob's answer block lists three answers, indexes 0 to 2, so index 3 has none and the
        // screen must stay as it was. The refusal is printed to Console, which is swapped for a
        // StringWriter and restored in finally so that later output is not lost.
        try { Assert.Equal(answers, Do("click Answer3")); }
        finally { Console.SetOut(console); }
        Assert.Contains("Invalid answer button index: 3", log.ToString());

        // The close button ends the speech without an answer and returns Bob to his default
        // sprite.
        var screen = Do("click DialogueCloseButton");
        Assert.DoesNotContain("DialogueUI", screen);
        Assert.Contains("Bob [Bob_default]", screen);
        Assert.Contains("InventoryButton", screen);
    }

    [Fact]
    public void ADialogueBlockIsReadFromItsLinesAnswersAndMarks()
    {
        var dialogueController = GameScene.Instance.DialogueController;
        Do("click Bob", "click DialogueCloseButton");

        // Keys take the form Name_dialogueBlock_N_ with a trailing underscore.
        var hub = dialogueController.GetDialogueBlockInfoByKey("Bob_dialogueBlock_3_");
        Assert.Single(hub.DialogueBlockLines);
        Assert.Equal("Боб", hub.DialogueBlockLines[0].CharacterName);
        // The third answer, "Пока всё.", leads to block 4.
        Assert.Equal(new[] { 1, 2, 4 }, hub.Answers.ConvertAll(a => a.NextDialogueBlockNumber));
        Assert.Equal("Пока всё.", hub.Answers[2].Text);
        Assert.False(hub.EndSpeech);

        var goodbye = dialogueController.GetDialogueBlockInfoByKey("Alice_dialogueBlock_4_");
        Assert.True(goodbye.EndSpeech);
        Assert.Equal("Receipt", goodbye.NewClueKey);
        Assert.Equal(3, goodbye.NextDialogueBlockNumber);

        // A block number with no data gives null rather than an error.
        Assert.Null(dialogueController.GetDialogueBlockInfoByKey("Bob_dialogueBlock_9_"));
    }

    [Fact]
    public void AskingAboutAClueWithAStatementPlaysItAndLeadsBackIntoTheDialogue()
    {
        TalkToAlice();
        PickUpNapkin();
        // Napkin is picked after TalkToAlice, so CellOf resolves it to cell 2.
        Do("click Bob", "click AskAboutClueButton", "click " + CellOf("Napkin"));
        var screen = Do("click SelectEntryPopup");
        Assert.Contains("DialogueLine \"Салфетка? Мало ли кто что пишет на салфетках. \"", screen);
        // Once the statement plays, the inventory is closed.
        Assert.DoesNotContain("InventoryContainer", screen);

        screen = Do("click DialogueArea");
        // The click after the statement returns to Bob's usual prompt.
        Assert.Contains("DialogueLine \"Что-нибудь ещё, детектив? \"", screen);
    }

    [Fact]
    public void AskingAboutASuspectWithAStatementPlaysItThroughTheDossier()
    {
        TalkToAlice();
        // Bookmark0 is Alice, who was added to the dossier first.
        Do("click Bob", "click AskAboutSuspectButton", "click Bookmark0");
        var screen = Do("click SelectSuspectPopup");
        Assert.Contains("DialogueLine \"Алиса? Вчера я её не видел. \"", screen);
        Assert.Equal(FieldStatus.FromDialogue, Suspect("Bob").Testimonies[1].Status);
        // After the statement, the dossier is back in Default select mode.
        Assert.Equal(SuspectSelectMode.Default, GameScene.Instance.DossierController.SelectMode);
    }

    [Fact]
    public void AskingAboutAClueOrSuspectWithNoStatementChangesNothing()
    {
        TalkToAlice();
        var line = Do("click Bob");
        // Only the final screen counts. Asking about the Receipt, and then about Bookmark1 (Bob
        // himself), leaves Bob's first line showing.
        Do("click AskAboutClueButton", "click " + CellOf("Receipt"));
        Assert.Equal(line, Do("click SelectEntryPopup"));

        Do("click AskAboutSuspectButton", "click Bookmark1");
        Assert.Equal(line, Do("click SelectSuspectPopup"));

        // Out of a dialogue the dossier offers no select popup.
        Do("click DialogueCloseButton", "key InventoryToggle", "click NextPageArrow");
        // After the speech is closed, a bookmark click opens no select popup.
        Assert.DoesNotContain("SelectSuspectPopup", Do("click Bookmark0"));
    }
}
