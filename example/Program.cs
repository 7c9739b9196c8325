// Starts the game on the console: type a button's name a line, `quit` to end.
using System;
using System.IO;
using UnityEngine;

Scene scene = new Scene();
Console.WriteLine("Credits are saved to " + Path.Combine(Application.persistentDataPath, "save.xml"));
scene.RunFrames(Console.WriteLine);
string button;
while ((button = Console.ReadLine()?.Trim()) != null && button != "quit")
{
    if (!scene.Click(button))
        Console.WriteLine("Buttons: bet, " + string.Join(", ", scene.BetChangeButtons.Keys) + ", min, max, buy, buy-close, help, help-close, free, credits_1k, credits_10k, credits_100k, quit");
    scene.RunFrames(Console.WriteLine);
}
