// The start: boots the game's scenes and plays the input script (a file, or standard input when none is given).
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        using TextReader script = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        GameHost.Boot();
        GameHost.RunScript(script, Console.Out);
        return 0;
    }
}
