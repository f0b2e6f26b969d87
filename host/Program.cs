// The console start: boots scene Top and runs the game's frame loop on typed commands.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Environment.CurrentDirectory, ".gamedata");
        Commands.Boot(dataPath);
        Commands commands = new Commands(Console.Out);
        Console.WriteLine("ready: tap PATH | tap-at X Y | drag PATH DX DY | key NAME | wait SECONDS | show [PATH] | scene NAME | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!commands.Run(line)) break;
        }
    }
}
