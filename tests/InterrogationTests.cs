/*
 * Opens Bob's interrogation with two variances and charges him with clues. Each right clue moves
 * his statement on and marks a testimony FromInterrogation, until the last one ends the
 * interrogation. A wrong or repeated clue leaves the screen as it was, the close button ends it,
 * and the button is closed until the interrogation is available.
 */
using Xunit;

public class InterrogationTests : GameTest
{
    /// <summary>
    /// A charge is ChargeButton, then a clue cell, then the confirming popup, and the screen after
    /// the confirmation is returned.
    /// </summary>
    private static string Charge(string clueKey) => Do("click ChargeButton", "click " + CellOf(clueKey), "click SelectEntryPopup");

    [Fact]
    public void ChargesBreakTheInterrogationBlockByBlockUntilItEnds()
    {
        OpenBobsInterrogation();
        var screen = Do("click Bob", "click InterrogationButton");
        Assert.Contains("InterrogationName \"Боб\"", screen);
        Assert.Contains("InterrogationLine \"Я весь вечер был на кухне! И пепперони я обожаю!\"", screen);
        // The interrogation replaces the dialogue screen.
        Assert.DoesNotContain("DialogueUI", screen);

        Charge("Receipt");
        Assert.Equal(FieldStatus.FromInterrogation, Suspect("Bob").Testimonies[0].Status);
        screen = Charge("Napkin");
        // The line changes only after both Receipt and Napkin have been charged.
        Assert.Contains("InterrogationLine \"Ладно, я выходил в магазин. Но Алису я там не видел!\"", screen);

        screen = Charge("Photo");
        Assert.DoesNotContain("InterrogationUI", screen);
        Assert.Contains("Bob [Bob_default]", screen);
        Assert.Contains("InventoryButton", screen);
        // The Photo ends the interrogation and marks his second testimony, about Alice.
        Assert.Equal(FieldStatus.FromInterrogation, Suspect("Bob").Testimonies[1].Status);
    }

    [Fact]
    public void AWrongClueOrTheSameChargeTwiceDoesNotAdvanceAndTheCloseButtonEndsIt()
    {
        OpenBobsInterrogation();
        var line = Do("click Bob", "click InterrogationButton");
        Assert.Equal(line, Charge("Photo"));
        // The Photo charged first counts for nothing, and the testimony he never told stays Empty.
        Assert.Equal(FieldStatus.Empty, Suspect("Bob").Testimonies[1].Status);
        Charge("Receipt");
        // The first Receipt does not change the line, and a second Receipt changes nothing more.
        Assert.Equal(line, Charge("Receipt"));

        var screen = Do("click InterrogationCloseButton");
        Assert.DoesNotContain("InterrogationUI", screen);
        Assert.Contains("Bob [Bob_default]", screen);
    }

    [Fact]
    public void TheInterrogationButtonStaysClosedUntilTheInterrogationIsAvailable()
    {
        var screen = Do("click Bob");
        // With no variances found, the button shows its closed image and clicking it keeps the
        // dialogue.
        Assert.Contains("InterrogationButton [interrogation_closed]", screen);
        screen = Do("click InterrogationButton");
        Assert.DoesNotContain("InterrogationUI", screen);
        Assert.Contains("DialogueUI", screen);
    }
}
