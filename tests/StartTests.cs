/*
 * Checks that the start popup shows without a Roll button, then after two seconds each player's
 * card appears with $1500 and rolling opens.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsThePopupThenEachPlayersCardAndTheFirstRoll()
    {
        string[] screens = Play.Screens(Play.Run("wait 2"));

        Assert.Contains("PopupText: Starting game in 2 seconds!", screens[0]);
        Assert.DoesNotContain("[RollButton]", screens[0]);
        Assert.Contains("PlayerNameText: Alice", screens[1]);
        Assert.Contains("PlayerNameText: Bob", screens[1]);
        // Split count minus one is the number of occurrences, so two cards show $1500.
        Assert.Equal(2, screens[1].Split("PlayerMoneyText: $1500").Length - 1);
        Assert.Contains("[RollButton]", screens[1]);
    }

    [Fact]
    public void ThreePlayersGetThreeCards()
    {
        string[] screens = Play.Screens(Play.Run("wait 2", "Alice:Cat", "Bob:Skull", "Carol:Nissan 370z"));

        Assert.Equal(3, screens[1].Split("PlayerMoneyText: $1500").Length - 1);
        Assert.Contains("PlayerNameText: Carol", screens[1]);
    }
}
