using System.Collections.Generic;

public partial class ConsoleScript
{
    private static List<string> StringToWords(string text)
    {
        return new List<string>(text.Split(' '));
    }
}
