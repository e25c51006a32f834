/*
 * Checks Bob's page of the dossier. It covers what a bookmark shows, which testimony buttons open
 * a popup, and how matching a field with a clue records a variance. Points from variances open the
 * interrogation, and a status reached by a variance is not lowered by a later dialogue.
 */
using Xunit;

public class DossierTests : GameTest
{
    [Fact]
    public void ABookmarkShowsTheSuspectAndAKnownTestimonyOpensItsPopup()
    {
        TalkToBob();
        Do("click DialogueCloseButton");
        // After TalkToBob only Bob is in the dossier, so Bookmark0 is his.
        var screen = Do("key InventoryToggle", "click NextPageArrow", "click Bookmark0");
        Assert.Contains("NameAndAge \"Боб, 34\"", screen);
        Assert.Contains("Occupation \"Повар пиццерии\"", screen);
        Assert.Contains("LikePizza \"Обожает пепперони\"", screen);
        Assert.Contains("TestimonyIcon0 [kitchen_icon]", screen);
        // Bob has not told his second testimony, so it shows the unknown icon.
        Assert.Contains("TestimonyIcon1 [unknown_icon]", screen);
        Assert.DoesNotContain("InterrogationMark", screen);

        Assert.Contains("TestimonyText \"Весь вечер был на кухне и никуда не выходил.\"", Do("click TestimonyButton0"));
        Do("click InventoryCloseButton", "key InventoryToggle", "click NextPageArrow");
        // The inventory is reopened to reach the page again, and the untold testimony opens no
        // popup.
        Assert.DoesNotContain("TestimonyPopup", Do("click TestimonyButton1"));
    }

    [Fact]
    public void TheRightClueMarksTheFieldAndEnoughVariancesOpenTheInterrogation()
    {
        OpenBobsDossier();

        var screen = FindVariance("LikePizza", "Napkin");
        var bob = Suspect("Bob");
        Assert.Equal(FieldStatus.FromVariance, bob.LikePizza.Status);
        Assert.Equal("Napkin", bob.LikePizza.ClueKey);
        // Color.ToString prints three decimals, so red appears as 1.000, 0.000, 0.000, 1.000.
        Assert.Contains("LikePizza \"Обожает пепперони\" <RGBA(1.000, 0.000, 0.000, 1.000)>", screen);
        Assert.Contains("LikePizzaIcon [Napkin]", screen);
        // One variance point is not enough to open the interrogation.
        Assert.False(bob.IsInterrogationAvailable);

        screen = FindVariance("TestimonyText", "Receipt", "TestimonyButton0");
        Assert.Equal(FieldStatus.FromVariance, bob.Testimonies[0].Status);
        // The Receipt against testimony 0 gives the second point, and two are enough here.
        Assert.Equal(2, bob.VariancesPoints);
        Assert.True(bob.IsInterrogationAvailable);
        Assert.Contains("InterrogationMark", screen);
        Assert.Contains("SuspectImage [Bob_interrogation]", screen);
    }

    [Fact]
    public void AWrongClueOrTheSameVarianceTwiceChangesNothing()
    {
        OpenBobsDossier();
        var bob = Suspect("Bob");

        var screen = FindVariance("LikePizza", "Photo");
        // The Photo does not contradict his pizza, so the status, the points and the page all stay
        // as they were.
        Assert.Equal(FieldStatus.FromDialogue, bob.LikePizza.Status);
        Assert.Equal(0, bob.VariancesPoints);
        Assert.Contains("DossierPage", screen);

        FindVariance("LikePizza", "Napkin");
        FindVariance("LikePizza", "Napkin");
        // Repeating the same field and clue still counts one point and stores one key.
        Assert.Equal(1, bob.VariancesPoints);
        Assert.Single(bob.FoundVariancesKeys);
        Assert.False(bob.IsInterrogationAvailable);

        // A field nobody has told of offers no variance.
        Assert.DoesNotContain("FindVariancePopup", Do("rightclick Allergy"));
    }

    [Fact]
    public void AFieldStatusMayNotFall()
    {
        OpenBobsDossier();
        FindVariance("LikePizza", "Napkin");
        Do("click InventoryCloseButton");

        // Bob tells of his pizza again: the field stays marked by the variance.
        Do("click Bob", "click DialogueArea", "click Answer1");
        var bob = Suspect("Bob");
        // Bob's pizza line from the dialogue leaves the variance status and its clue in place.
        Assert.Equal(FieldStatus.FromVariance, bob.LikePizza.Status);
        Assert.Equal("Napkin", bob.LikePizza.ClueKey);

        // Asking for Empty directly still leaves the field's text.
        bob.ChangeFieldStatus(DossierFieldType.LikePizza, FieldStatus.Empty);
        Assert.Equal("Обожает пепперони", bob.LikePizza.Text);
    }
}
