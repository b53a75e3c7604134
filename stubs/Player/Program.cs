// Stand-in for the Unity player's start (console player): builds the start scene, runs frames and reads commands from stdin.
using System;
using System.Text;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;
        StartScene.Build();
        PlayerLoop.Run(0.5f);
        bool quit = false;
        string line;
        while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            if (line == "quit")
            {
                quit = true;
                Console.WriteLine(GameConsole.Execute(line));
                break;
            }
            Console.WriteLine(GameConsole.Execute(line));
            Console.Out.Flush();
        }
        if (!quit) PlayerLoop.Shutdown();
        return 0;
    }
}
