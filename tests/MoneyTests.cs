/*
 * End-to-end money checks. Each test hands Play.Run a script of semicolon-separated commands
 * (waits, key presses, typed console commands and button clicks), sometimes with name:piece pairs
 * for the players. Play.Screens splits the output so that screens[0] comes before any command and
 * screens[n] follows the n-th. Play.Money reads one player's balance from a screen. Each balance
 * starts at 1500, so every expected value is 1500 plus or minus the amounts the script moves.
 */
using System.Text.RegularExpressions;
using Xunit;

public class MoneyTests
{
    /// <summary>
    /// Four commands, so screens[3] shows the buy button before the purchase and screens[4] comes
    /// after it; the longer scripts count on from here.
    /// </summary>
    private const string Buy = "wait 2; key BackQuote; type ConsoleInput forceRoll 1; click BuyPropertyButton";
    /// <summary>
    /// Nine commands, with Alice's second purchase at screens[9]; the house tests rely on her then
    /// holding the full set that the HasSet panel shows.
    /// </summary>
    private const string BuyBrownSet = Buy + "; click EndTurnButton; type ConsoleInput forceRoll 0; click EndTurnButton; type ConsoleInput forceRoll 2; click BuyPropertyButton";

    [Fact]
    public void BuyingAStreetTakesItsPriceAndShowsItOwned()
    {
        string[] screens = Play.Screens(Play.Run(Buy));

        Assert.Contains("BuyPropertyButton/Text: Buy ($60)", screens[3]);
        // 1500 less the $60 price shown on the button.
        Assert.Equal(1440, Play.Money(screens[4], "Alice"));
        Assert.Contains("NoSet/Label: owned", screens[4]);
        Assert.DoesNotContain("[BuyPropertyButton]", screens[4]);
    }

    [Fact]
    public void RailroadsAndUtilitiesHaveFixedPrices()
    {
        string[] screens = Play.Screens(Play.Run("wait 2; key BackQuote; type ConsoleInput forceRoll 5; click BuyPropertyButton; click EndTurnButton; type ConsoleInput forceRoll 12; click BuyPropertyButton"));

        // Alice pays 200 and Bob 150: 1500 − 200 = 1300 and 1500 − 150 = 1350.
        Assert.Equal(1300, Play.Money(screens[4], "Alice"));
        Assert.Equal(1350, Play.Money(screens[7], "Bob"));
    }

    [Fact]
    public void APurchaseTooDearIsRefusedAfterAnAuctionTookAllTheMoney()
    {
        // Fifteen bids of 100 make exactly the 1500 a player starts with.
        string bids = string.Concat(Enumerable.Repeat("; click Bid100Button", 15));
        string output = Play.Run("wait 2; key BackQuote; type ConsoleInput forceRoll 1; click AuctionButton" + bids
            + "; click LeaveButton; click EndTurnButton; type ConsoleInput forceRoll 4; click EndTurnButton; type ConsoleInput forceRoll 2; click BuyPropertyButton");
        string[] screens = Play.Screens(output);

        Assert.Equal(0, Play.Money(screens[20], "Alice"));
        // Only the text after the single Buy click is searched for the refusal.
        Assert.Contains("Purchase unsuccessful!", output.Split("> click BuyPropertyButton")[1]);
        Assert.Equal(0, Play.Money(screens[25], "Alice"));
        Assert.Contains("[BuyPropertyButton]", screens[25]);
    }

    [Fact]
    public void LandingOnAnotherPlayersStreetPaysRent()
    {
        string[] screens = Play.Screens(Play.Run(Buy + "; click EndTurnButton; type ConsoleInput forceRoll 1", "Alice:Cat", "Bob:Skull", "Carol:Guy"));

        // A rent of 2 moves from Bob to Alice: 1500 − 2 = 1498 and 1440 + 2 = 1442.
        Assert.Contains("PopupText: Bob Owes Alice 2", screens[6]);
        Assert.Equal(1498, Play.Money(screens[6], "Bob"));
        Assert.Equal(1442, Play.Money(screens[6], "Alice"));
        Assert.Contains("[EndTurnButton]", screens[6]);
    }

    [Fact]
    public void StreetRentFollowsTheSetAndHousesAndOwnStreetsAreFree()
    {
        string[] screens = Play.Screens(Play.Run(BuyBrownSet + "; click EndTurnButton; type ConsoleInput forceRoll 1; click EndTurnButton"
            + "; type ConsoleInput forceRoll 0; key LeftArrow; key LeftArrow; click BuyHouseButton; click EndTurnButton; type ConsoleInput forceRoll 0"));

        // Once Alice holds the set, the rent of 2 from the test above doubles to 4.
        Assert.Contains("PopupText: Bob Owes Alice 4", screens[11]);
        Assert.DoesNotContain("Alice Owes", screens[13]);
        // Alice's own roll of 0 at screens[13] costs her nothing.
        Assert.Equal(Play.Money(screens[12], "Alice"), Play.Money(screens[13], "Alice"));
        // After the house bought at screens[16], the same street charges Bob 10.
        Assert.Contains("PopupText: Bob Owes Alice 10", screens[18]);
    }

    [Fact]
    public void TwoRailroadsCharge50AndAUtilityFourTimesTheRoll()
    {
        string[] screens = Play.Screens(Play.Run("wait 2; key BackQuote; type ConsoleInput forceRoll 5; click BuyPropertyButton; click EndTurnButton"
            + "; type ConsoleInput forceRoll 0; click EndTurnButton; type ConsoleInput forceRoll 10; click BuyPropertyButton; click EndTurnButton"
            + "; type ConsoleInput forceRoll 5; click EndTurnButton; type ConsoleInput forceRoll 13; click BuyPropertyButton; click EndTurnButton"
            + "; type ConsoleInput forceRoll 23"));

        // Two railroads charge 50, and 92 is four times the roll of 23.
        Assert.Contains("PopupText: Bob Owes Alice 50", screens[11]);
        Assert.Contains("PopupText: Bob Owes Alice 92", screens[16]);
    }

    [Fact]
    public void HousesCost50AndMustBeBuiltEvenly()
    {
        // The first click builds a house for 50; the second is refused with money and houses
        // unchanged, because the streets must stay even.
        string[] screens = Play.Screens(Play.Run(BuyBrownSet + "; click BuyHouseButton; click BuyHouseButton"));

        Assert.Contains("HasSet/Houses: Houses: 0", screens[9]);
        Assert.Equal(Play.Money(screens[9], "Alice") - 50, Play.Money(screens[10], "Alice"));
        Assert.Contains("HasSet/Houses: Houses: 1", screens[10]);
        Assert.Equal(Play.Money(screens[10], "Alice"), Play.Money(screens[11], "Alice"));
        Assert.Contains("HasSet/Houses: Houses: 1", screens[11]);
    }

    [Fact]
    public void TheFifthHouseIsAHotelAndASixthIsRefused()
    {
        const string toBrown0 = "; key LeftArrow; key LeftArrow; ", toBrown1 = "; key RightArrow; key RightArrow; ";
        const string twoHouses = "click BuyHouseButton; click BuyHouseButton";
        // Eleven house clicks alternate between the two streets by arrow keys: ten succeed, five
        // per street, costing 10 × 50 = 500, and the last, a sixth on one street, is refused.
        string output = Play.Run(BuyBrownSet + "; click BuyHouseButton" + toBrown0 + twoHouses + toBrown1 + twoHouses + toBrown0 + twoHouses
            + toBrown1 + twoHouses + toBrown0 + twoHouses);
        string[] screens = Play.Screens(output);

        Assert.Contains("HasSet/Houses: Houses: 5", screens[29]);
        Assert.Equal(Play.Money(screens[9], "Alice") - 500, Play.Money(screens[30], "Alice"));
        Assert.Contains("HasSet/Houses: Houses: 5", screens[30]);
        Assert.Contains("Purchase unsuccessful!", output.Split("\n> ").Last());
    }

    [Fact]
    public void SellingAHouseGives25UnlessTheOtherStreetHasMore()
    {
        string[] screens = Play.Screens(Play.Run(BuyBrownSet + "; click BuyHouseButton; key LeftArrow; key LeftArrow; click BuyHouseButton"
            + "; key RightArrow; key RightArrow; click BuyHouseButton; key LeftArrow; key LeftArrow; click SellHouseButton"
            + "; key RightArrow; key RightArrow; click SellHouseButton"));

        // The sale at screens[19] is refused, with money and houses unchanged, since the other
        // street has more houses; the sale at screens[22] then pays 25.
        Assert.Equal(Play.Money(screens[18], "Alice"), Play.Money(screens[19], "Alice"));
        Assert.Contains("HasSet/Houses: Houses: 1", screens[19]);
        Assert.Contains("HasSet/Houses: Houses: 2", screens[21]);
        Assert.Equal(Play.Money(screens[21], "Alice") + 25, Play.Money(screens[22], "Alice"));
        Assert.Contains("HasSet/Houses: Houses: 1", screens[22]);
    }

    [Fact]
    public void MortgageGivesHalfThePriceAndUnmortgageTakesSixTenths()
    {
        string[] screens = Play.Screens(Play.Run(Buy + "; click MortgageButton; click UnmortgageButton"));

        // A mortgage gives half of 60, so 1440 + 30 = 1470; unmortgaging costs 60 × 0.6 = 36,
        // leaving 1434.
        Assert.Equal(1470, Play.Money(screens[5], "Alice"));
        Assert.Contains("UnmortgageButton/Text: Unmortgage (-$36)", screens[5]);
        Assert.Equal(1434, Play.Money(screens[6], "Alice"));
        Assert.Contains("[MortgageButton]", screens[6]);
    }

    [Fact]
    public void AuctionSellsTheStreetToTheLastBidder()
    {
        string[] screens = Play.Screens(Play.Run("wait 2; key BackQuote; type ConsoleInput forceRoll 1; click AuctionButton; click Bid10Button; click LeaveButton"
            + "; click EndTurnButton; type ConsoleInput forceRoll 1"));

        // The path carries (Clone) twice because the card shown is a copy of a copy.
        Assert.Contains("AuctionHUD/MainUI/CardHolder/ColorCardPanel(Clone)(Clone)/ColorPanel/DisplayName: Brown 1", screens[4]);
        Assert.Contains("AuctionHUD/MainUI/BidAmountText: $0", screens[4]);
        Assert.Contains("AuctionHUD/MainUI/BidAmountText: $10", screens[5]);
        Assert.Contains("[Bid10Button]", screens[5]);
        Assert.DoesNotContain("AuctionHUD", screens[6]);
        // Alice's bid of 10 wins: 1500 − 10 = 1490, and she later collects rent of 2 when Bob
        // lands there.
        Assert.Equal(1490, Play.Money(screens[6], "Alice"));
        Assert.Contains("PopupText: Bob Owes Alice 2", screens[8]);
    }

    [Fact]
    public void AnAuctionEndsWhenTheOthersCannotMatchTheBid()
    {
        string bids = string.Concat(Enumerable.Repeat("; click Bid100Button", 15));
        string[] screens = Play.Screens(Play.Run("wait 2; key BackQuote; type ConsoleInput forceRoll 5; click BuyPropertyButton; click EndTurnButton"
            + "; type ConsoleInput forceRoll 1; click AuctionButton" + bids));

        // screens[21] follows the fourteenth bid. The fifteenth reaches 1500, more than Alice's
        // 1300 after her railroad, so the auction ends and Bob pays all 1500.
        Assert.Contains("AuctionHUD/MainUI/BidAmountText: $1400", screens[21]);
        Assert.DoesNotContain("AuctionHUD", screens[22]);
        Assert.Equal(0, Play.Money(screens[22], "Bob"));
    }

    [Theory]
    [InlineData(7, "ChancePanel")]
    [InlineData(2, "CommunityChestPanel")]
    public void ChanceAndCommunityChestDoWhatTheCardSays(int spot, string panel)
    {
        string[] screens = Play.Screens(Play.Run($"wait 2; key BackQuote; type ConsoleInput forceRoll {spot}; wait 2; wait 2"));
        // Takes the prompt line of the card panel shown after the roll.
        string prompt = screens[3].Split(panel + "(Clone)/PromptText: ")[1].Split('\n')[0];
        Match amount = Regex.Match(prompt, @"(Pay|Receive) \$(\d+)$");
        // Example: "Pay $50" gives −50 and an expected balance of 1450; a prompt ending in neither
        // form gives 0.
        int change = !amount.Success ? 0 : int.Parse(amount.Groups[2].Value) * (amount.Groups[1].Value == "Pay" ? -1 : 1);

        Assert.DoesNotContain("[EndTurnButton]", screens[4]);
        // Without an amount, the popup must show the prompt followed by the extra suffix instead
        // of a line break.
        Assert.Contains("PopupText: " + prompt + (amount.Success ? "\n" : " ... TO BE IMPLEMENTED!"), screens[4]);
        Assert.Equal(1500 + change, Play.Money(screens[5], "Alice"));
        Assert.Contains("[EndTurnButton]", screens[5]);
    }

    [Fact]
    public void HudCardShowsTheOwnedSquaresOnClick()
    {
        // The button toggles the properties panel: absent at screens[1], shown after one click,
        // gone after the second.
        string[] screens = Play.Screens(Play.Run("wait 2; click ViewAllBoxesButton; click ViewAllBoxesButton"));

        Assert.DoesNotContain("Background/Title", screens[1]);
        Assert.Contains("PlayerCard0/PlayerPropertiesPanel/Background/Title: Properties", screens[2]);
        Assert.DoesNotContain("Background/Title", screens[3]);
    }
}
