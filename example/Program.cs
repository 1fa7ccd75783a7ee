using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game on the stand-in engine and reads taps from standard input, one a line. After
/// each it runs a second of frames and prints the screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene.Build();
        Host.Run(2f);
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Text after a '#' is a comment.
            line = line.Split('#')[0].Trim();
            if (line.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            try
            {
                GameScene.Tap(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
            }
            Host.Run(1f);
            PrintScreen();
        }
    }

    static void PrintScreen()
    {
        Console.WriteLine("== view: " + SingletonMono<ViewManager>.I.currentViewIndex + ", dialogs: [" + string.Join(", ", GameScene.Dialogs()) + "]");
        foreach (Text text in GameScene.Shown().Select(o => o.GetComponent<Text>()).Where(t => t != null))
        {
            Console.WriteLine("   " + text.name + ": " + text.text);
        }
        Console.WriteLine();
    }
}
