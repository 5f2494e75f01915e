using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is one per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, in a data folder of its own, and drives it with the
/// player's commands.
/// </summary>
static class Game
{
    public static StringWriter Out;
    public static string Data;

    public static void Start(string data = null, Action device = null)
    {
        Data = data ?? Directory.CreateTempSubdirectory("solitaire").FullName;
        Out = new StringWriter();
        Engine.Out = Out;
        Engine.Reset(Data);
        AndroidDevice.Reset();
        if (device != null) device();
        Scenes.Register();
        Assert.True(Scenes.Start());
        Assert.Empty(Engine.Errors);
    }

    // Runs a command of the player and returns what the stand-ins printed meanwhile.
    public static string Do(string command)
    {
        Out.GetStringBuilder().Clear();
        Assert.Null(Program.Command(command.Split(' ')));
        Assert.Empty(Engine.Errors);
        return Out.ToString();
    }

    public static CardSlot Slot(int index)
    {
        return MoveRule.Instance.allCardSlot[index];
    }

    // A slot's cards from the bottom, as the player prints them ("##" face down).
    public static string Cards(int index)
    {
        return string.Join(" ", Slot(index).cardStack.Select(Program.Name));
    }

    // Makes the next new game deal this line (the deal files' format), and starts it.
    public static void Deal(string line)
    {
        SolvableData.Instance.roundList = new List<string> { line };
        GameControl.gameControl.StartNewGame();
        Engine.Run(2);
    }

    // A deal won by 48 taps: each suit from K down to A on an anchor, the deck empty.
    public static readonly string Easy = string.Join("|", new[] { 3, 1, 0, 2 }.Select(s => string.Join(" ", Enumerable.Range(1, 13).Reverse().Select(r => s + "-" + r)))) + "||||";

    // Plays Easy to its end; returns what the last tap printed (the win among it).
    public static string Win()
    {
        string output = null;
        for (int i = 0; i < 48; i++) output = Do("tap " + (7 + i / 12));
        return output;
    }
}
