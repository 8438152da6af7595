using System.Diagnostics;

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
}
