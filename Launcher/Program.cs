using System;
using UnityEngine;

/// <summary>The start: registers the five scenes in build order and runs the console player.</summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        ConsolePlayer.Run(Console.In, Console.Out);
    }
}
