// The start: does Unity's part for the first scene (StartScene), runs it for a few seconds of game time and prints
// the menu's Text components. The game saves into ./persistent, so a second run starts from what the first one saved.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

Engine.DataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
bool saved = File.Exists(Path.Combine(Engine.DataPath, "savegame.xml"));
StartScene.Start();
Engine.Run(3f);
Console.WriteLine("== Main menu (" + (saved ? "from the save in " : "first start, saved in ") + Engine.DataPath + ")");
foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
{
    Console.WriteLine("  " + text.name + ": " + text.text);
}
GamePlayerManager player = GamePlayerManager.GetInstance();
Console.WriteLine("  next gift in " + player.hoursLeft + " h " + player.minutesLeft + " min");
