using System.Diagnostics;
using System.Text.RegularExpressions;

// Runs the built example as its own process with the given players and commands, and returns what it printed.
public static class Play
{
    public static string Run(string commands, params string[] players)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        foreach (string player in players.Length > 0 ? players : new[] { "Alice:Cat", "Bob:Skull" })
        {
            start.ArgumentList.Add(player);
        }
        using Process process = Process.Start(start);
        process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    // The screens printed, the first at the start and one after each command.
    public static string[] Screens(string output)
    {
        return output.Split("== screen ==").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();
    }

    // The money on the HUD card that shows this player's name.
    public static int Money(string screen, string player)
    {
        return int.Parse(Regex.Match(screen, "PlayerNameText: " + player + "\\n[^\\n]*PlayerMoneyText: \\$(-?\\d+)").Groups[1].Value);
    }

    // The shown card: its display name, or its panel's name where it shows none.
    public static string Card(string screen)
    {
        string line = screen.Split('\n').FirstOrDefault(l => l.Contains("/Panels/"));
        if (line == null) { return null; }
        return line.Contains("DisplayName: ") ? line.Split("DisplayName: ")[1] : line.Split("/Panels/")[1].Split("(Clone)")[0];
    }
}
