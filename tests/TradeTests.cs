/*
 * Drives the trade window by feeding command scripts to Play.Run and reading the returned screens,
 * where screens[n] follows the n-th command. Each test extends the shared OpenTrade script, whose
 * tenth command leaves the window open on screens[10].
 */
using Xunit;

public class TradeTests
{
    // Alice owns Brown0, Bob owns Railroad0, and Alice opens the trade window on her next turn.
    private const string OpenTrade = "wait 2; key BackQuote; type ConsoleInput forceRoll 1; click BuyPropertyButton; click EndTurnButton"
        + "; type ConsoleInput forceRoll 5; click BuyPropertyButton; click EndTurnButton; type ConsoleInput forceRoll 0; click TradeButton";

    [Fact]
    public void AcceptedTradeSwapsPropertiesAndMoney()
    {
        // The purchases leave Alice 1440 and Bob 1300, so trading Brown0 plus $50 for Railroad0
        // gives 1440 - 50 = 1390 and 1300 + 50 = 1350. The forceRoll 0 turns then leave each
        // player on the property they just traded away, so each owes its new owner rent.
        string[] screens = Play.Screens(Play.Run(OpenTrade + "; click EndTurnButton; type PlayerInput 1; type OfferMoneyInput 50"
            + "; type OfferPropertiesInput Brown0; type WantPropertiesInput Railroad0; click SendOfferButton; click AcceptButton"
            + "; click EndTurnButton; type ConsoleInput forceRoll 0; click EndTurnButton; type ConsoleInput forceRoll 0"));

        Assert.Contains("Trading/TradeWindow/OfferText: Alice's offer", screens[10]);
        Assert.Contains("[SendOfferButton]", screens[11]);
        Assert.Equal("Brown 1", Play.Card(screens[11]));
        Assert.Contains("OfferText: Bob, Alice offers Brown0 and $50 for Railroad0 and $0.", screens[16]);
        Assert.Contains("[AcceptButton]", screens[16]);
        Assert.DoesNotContain("TradeWindow", screens[17]);
        Assert.Equal(1390, Play.Money(screens[17], "Alice"));
        Assert.Equal(1350, Play.Money(screens[17], "Bob"));
        Assert.Contains("PopupText: Bob Owes Alice 25", screens[19]);
        Assert.Contains("PopupText: Alice Owes Bob 2", screens[21]);
    }

    [Fact]
    public void MistakenOffersAreRefusedAndADeclineMovesNothing()
    {
        // Player numbers count from zero, so 0 is Alice herself. Each refused offer replaces the
        // window text and shows no Accept button, and the declined offer leaves both balances at
        // their post-purchase 1440 and 1300.
        string[] screens = Play.Screens(Play.Run(OpenTrade + "; type PlayerInput 5; click SendOfferButton; type PlayerInput 0; click SendOfferButton"
            + "; type PlayerInput 1; type OfferPropertiesInput Railroad0; click SendOfferButton; type OfferPropertiesInput Park9; click SendOfferButton"
            + "; type OfferPropertiesInput Brown0; type WantPropertiesInput Railroad0; click SendOfferButton; click DeclineButton; click EndTurnButton"));

        Assert.Contains("OfferText: Player 5 does not exist.", screens[12]);
        Assert.Contains("OfferText: You cannot trade with yourself.", screens[14]);
        Assert.Contains("OfferText: Alice does not own Railroad0.", screens[17]);
        Assert.Contains("OfferText: Park9 does not exist.", screens[19]);
        Assert.DoesNotContain("[AcceptButton]", screens[19]);
        Assert.Contains("[DeclineButton]", screens[22]);
        Assert.DoesNotContain("TradeWindow", screens[23]);
        Assert.Equal(1440, Play.Money(screens[23], "Alice"));
        Assert.Equal(1300, Play.Money(screens[23], "Bob"));
        Assert.Null(Play.Card(screens[24]));
    }
}
