// The start: loads the first scene, then runs the commands read from standard input (listed in README.md).
using System;
using System.Globalization;
using UnityEngine.StandIn;

public static class Program
{
    // The first scene Unity would load.
    private const string FirstScene = "Splash";

    public static int Main()
    {
        Engine.Start(FirstScene);
        string line;
        // The quit flag is checked before each read, so no further line is taken once the engine
        // asks to quit.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
            {
                continue;
            }
            // Splits into at most two parts, the command word and everything after it. A trimmed
            // non-empty line always yields parts[0].
            string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = parts[0];
            string rest = parts.Length > 1 ? parts[1].Trim() : null;
            // Breaking here rather than returning still lets ApplicationQuit run below.
            if (command == "quit")
            {
                break;
            }
            // Any failure, such as a missing or malformed number for wait, is printed and the loop
            // goes on to the next line.
            try
            {
                Run(command, rest);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        Engine.ApplicationQuit();
        return 0;
    }

    private static void Run(string command, string rest)
    {
        switch (command)
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same on every locale.
                Engine.Step(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "click":
                Engine.Click(Unquote(rest));
                break;
            case "drag":
                string dragTo;
                // For drag "a b" "c d", the source is a b and the target is c d.
                string dragFrom = FirstToken(rest, out dragTo);
                Engine.Drag(dragFrom, Unquote(dragTo));
                break;
            case "key":
                Engine.Key(rest);
                break;
            case "type":
                string text;
                string field = FirstToken(rest, out text);
                // A type command with no text sends an empty string.
                Engine.Type(field, text ?? string.Empty);
                break;
            case "show":
                Console.Write(Engine.Show(Unquote(rest)));
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
    }

    // A path with spaces may be written in double quotes.
    private static string FirstToken(string text, out string rest)
    {
        text = text ?? string.Empty;
        int end;
        string token;
        if (text.StartsWith("\"", StringComparison.Ordinal))
        {
            // With no closing quote, the token runs to the end of the text; end++ then steps past
            // the closing quote. Example: "a b" c gives token a b and rest c.
            end = text.IndexOf('"', 1);
            end = end < 0 ? text.Length : end;
            token = text.Substring(1, end - 1);
            end++;
        }
        else
        {
            end = text.IndexOf(' ');
            end = end < 0 ? text.Length : end;
            token = text.Substring(0, end);
        }
        // Rest is null when nothing follows the token.
        rest = end < text.Length ? text.Substring(end).Trim() : null;
        return token;
    }

    private static string Unquote(string text)
    {
        // Strips a pair of quotes only when both ends have one. A lone quote has length 1 and is
        // returned unchanged.
        if (text != null && text.Length >= 2 && text.StartsWith("\"", StringComparison.Ordinal) && text.EndsWith("\"", StringComparison.Ordinal))
        {
            return text.Substring(1, text.Length - 2);
        }
        return text;
    }
}
