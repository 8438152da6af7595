/*
 * Runs command scripts through Play.Run and checks the card, buttons and money on each screen,
 * where screens[n] follows the n-th command. Spots count from Go at 0, and moves past 39 wrap back
 * round, paying $200.
 */
using Xunit;

public class TurnTests
{
    /// <summary>
    /// Index i holds the spot reached from Go by a total of i + 2.
    /// </summary>
    private static readonly string[] spotsTwoToTwelve =
    {
        "CommunityChestPanel", "Brown 2", "Income Tax", "Railroad 1", "Light Blue 1", "ChancePanel", "Light Blue 2",
        "Light Blue 3", "Jail", "Pink 1", "Utility 1",
    };

    [Fact]
    public void RollMovesTwoToTwelveSpotsAndShowsTheLandedCard()
    {
        // A Chance or Community Chest landing settles 4.5 s after the card shows, the others at once.
        string[] screens = Play.Screens(Play.Run("wait 2; roll 1; wait 3; wait 4"));

        Assert.DoesNotContain("[RollButton]", screens[2]);
        Assert.DoesNotContain("[EndTurnButton]", screens[2]);
        Assert.Contains(Play.Card(screens[3]), spotsTwoToTwelve);
        // Waits of three and four seconds add to seven, past the 4.5 s a card landing needs, so
        // End Turn shows whatever spot was hit.
        Assert.Contains("[EndTurnButton]", screens[4]);
    }

    [Fact]
    public void ForceRollKeyMovesFiveThenThirtyFive()
    {
        // The second press, on Bob's turn from Go, reaches Railroad 4 at spot 35, so the key's
        // distance follows the press count, not the player.
        string[] screens = Play.Screens(Play.Run("wait 2; key X; click EndTurnButton; key X"));

        Assert.Equal("Railroad 1", Play.Card(screens[2]));
        Assert.Equal("Railroad 4", Play.Card(screens[4]));
    }

    [Fact]
    public void ConsoleForceRollsAndRefusesUnknownAndEmptyCommands()
    {
        string output = Play.Run("wait 2; key BackQuote; type ConsoleInput jump 3; type ConsoleInput; type ConsoleInput forceRoll 3; key BackQuote");
        string[] screens = Play.Screens(output);

        Assert.DoesNotContain("ConsoleInput", screens[1]);
        Assert.Contains("ConsoleInput", screens[2]);
        Assert.Contains("Command jump does not exist.", output);
        // An empty input is reported with an empty name, hence the double space, and it moves
        // nothing, so screens[4] has no card.
        Assert.Contains("Command  does not exist.", output);
        Assert.Null(Play.Card(screens[4]));
        Assert.Equal("Brown 2", Play.Card(screens[5]));
        Assert.DoesNotContain("ConsoleInput", screens[6]);
    }

    [Fact]
    public void PassingGoOrLandingOnItPays200()
    {
        string[] passing = Play.Screens(Play.Run(
            "wait 2; key BackQuote; type ConsoleInput forceRoll 38; click EndTurnButton; type ConsoleInput forceRoll 4; click EndTurnButton; type ConsoleInput forceRoll 3"));
        string[] landing = Play.Screens(Play.Run(
            "wait 2; key X; click EndTurnButton; key BackQuote; type ConsoleInput forceRoll 4; click EndTurnButton; key X"));

        // Alice at 38 rolls 3 to 41 - 40 = 1, Brown 1, with 1500 + 200 = 1700. In the landing run
        // X moves her 5 then 35, exactly 40, onto Go.
        Assert.Equal(1500, Play.Money(passing[3], "Alice"));
        Assert.Equal("Brown 1", Play.Card(passing[7]));
        Assert.Equal(1700, Play.Money(passing[7], "Alice"));
        Assert.Equal("Go", Play.Card(landing[7]));
        Assert.Equal(1700, Play.Money(landing[7], "Alice"));
    }

    [Fact]
    public void BrowsingWrapsRoundTheBoardAndDrawsNoCard()
    {
        string output = Play.Run("wait 2; key BackQuote; type ConsoleInput forceRoll 39; key RightArrow; key LeftArrow; click NextCardButton; click PreviousCardButton; key LeftArrow; key LeftArrow; key LeftArrow; wait 5");
        string[] screens = Play.Screens(output);

        // From 39 a step right wraps to Go and a step left comes back; three steps left reach
        // Chance at 36, and after five seconds the prompt is empty and money unchanged, so
        // browsing drew no card.
        Assert.Equal("Dark Blue 2", Play.Card(screens[3]));
        Assert.Equal("Go", Play.Card(screens[4]));
        Assert.Equal("Dark Blue 2", Play.Card(screens[5]));
        Assert.Equal("Go", Play.Card(screens[6]));
        Assert.Equal("Dark Blue 2", Play.Card(screens[7]));
        Assert.Equal("ChancePanel", Play.Card(screens[10]));
        Assert.Contains("ChancePanel(Clone)/PromptText: \n", screens[11]);
        Assert.Equal(1500, Play.Money(screens[11], "Alice"));
        Assert.DoesNotContain("Received invoke", output);
    }

    [Fact]
    public void BrowsingOntoAnOwnedCardShowsItOwned()
    {
        string[] screens = Play.Screens(Play.Run("wait 2; key BackQuote; type ConsoleInput forceRoll 1; click BuyPropertyButton; key RightArrow; key LeftArrow"
            + "; click EndTurnButton; type ConsoleInput forceRoll 3; key LeftArrow; key LeftArrow"));

        // Screen 10 is two steps left of Bob's spot 3, on Alice's Brown 1, shown owned by player 0
        // with no Mortgage button for Bob.
        Assert.Contains("NoSet/Label: owned", screens[6]);
        Assert.Equal("Brown 1", Play.Card(screens[10]));
        Assert.Contains("OwnedJustLooking/Text: Owned by 0", screens[10]);
        Assert.DoesNotContain("[MortgageButton]", screens[10]);
    }

    [Fact]
    public void EndTurnPassesTheRollToTheNextPlayerAndWraps()
    {
        string output = Play.Run("wait 2; click EndTurnButton; key X; click EndTurnButton; key X; click EndTurnButton");
        string[] screens = Play.Screens(output);

        // Ending the turn before rolling is refused; after Bob ends his turn, the Roll button
        // returns to Alice with no card shown.
        Assert.Contains("Error: nothing active is named EndTurnButton", output);
        Assert.DoesNotContain("[RollButton]", screens[3]);
        Assert.Contains("[RollButton]", screens[4]);
        Assert.Equal("Railroad 4", Play.Card(screens[5]));
        Assert.Contains("[RollButton]", screens[6]);
        Assert.Null(Play.Card(screens[6]));
    }

    [Fact]
    public void ToggleButtonHidesAndShowsTheCardUI()
    {
        string[] screens = Play.Screens(Play.Run("wait 2; key X; click ToggleButton; click ToggleButton"));

        // Hiding the UI and showing it again restores the same Railroad 1 card.
        Assert.Contains("ToggleButton/Label: Disable Property Management UI", screens[2]);
        Assert.Null(Play.Card(screens[3]));
        Assert.Contains("ToggleButton/Label: Enable Property Management UI", screens[3]);
        Assert.Equal("Railroad 1", Play.Card(screens[4]));
        Assert.Contains("ToggleButton/Label: Disable Property Management UI", screens[4]);
    }
}
