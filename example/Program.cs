// The start: does Unity's part for the first scene (StartScene), runs it for a few seconds of game time and prints
// the menu's Text components; one rewarded ad (+50 gold) per run shows the save carrying over to the next run.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

Engine.DataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
StartScene.Start();
Engine.Run(3f);
Print("Main menu");
MenuManagerUI.Instance.ShowRewardedAd((int)RewardType.gold);
Engine.Run(0.5f);
Print("After a rewarded ad (+50 gold, saved in " + Engine.DataPath + ")");

static void Print(string title)
{
    Console.WriteLine("== " + title);
    foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
    {
        Console.WriteLine("  " + text.name + ": " + text.text);
    }
    GamePlayerManager player = GamePlayerManager.GetInstance();
    Console.WriteLine("  next gift in " + player.hoursLeft + " h " + player.minutesLeft + " min");
}
