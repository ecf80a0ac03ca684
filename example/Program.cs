using System;
using UnityEngine;

/// <summary>
/// The start: stands in for Unity's player. It builds the scenes, runs the loading scene to the
/// main menu, shows it, then takes one command a line from standard input until quit.
/// Usage: dotnet run --project example [data folder] [--reset]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string folder = "savedata";
        bool reset = false;
        foreach (string arg in args)
        {
            if (arg == "--reset")
            {
                reset = true;
            }
            else
            {
                folder = arg;
            }
        }
        GameScenes.Start(folder, reset);
        Commands.StartToMainMenu();
        Console.Write(Commands.Show());
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Commands.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output.TrimEnd());
            }
        }
        if (!Host.QuitRequested)
        {
            Commands.Run("quit");
        }
    }
}
