using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as the example does, each time with a new PlayerPrefs file, and drives it
// with the same typed commands.
static class Play
{
    public static string Start(bool learned = true, string prefs = null)
    {
        PlayerPrefs.path = prefs ?? Path.GetTempFileName();
        if (learned)
        {
            PlayerPrefs.SetInt("IsFrist", 99);
        }
        GameData.gold = 100;
        GameData.maxScore = GameData.score = 0;
        Time.timeScale = 1;
        Host.Start();
        GameData.AnimalIndex = 0;
        return PlayerPrefs.path;
    }

    public static void Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            Assert.True(Host.Command(c), c);
        }
    }

    public static Animal At(int x, int y)
    {
        return Host.Board()[x, y];
    }

    public static List<Animal> Tiles()
    {
        return new List<Animal>(Host.Board().Cast<Animal>());
    }

    // Waits out the drop-in and whatever cascade or reshuffle is still running after it.
    public static void Settle()
    {
        Do("wait 8");
        while ((bool)typeof(Game).GetField("isMove", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TheGame()))
        {
            Do("wait 1");
        }
    }

    // Once settled, lays a board with no run: id (x + 3y) % 6 + 1, which leaves no move, then
    // (6,7) set to 1 so that column 6 reads 1 4 1 1 from y = 4 and holds the one move.
    public static void Fill()
    {
        Settle();
        NoMove();
        At(6, 7).id = 1;
    }

    public static void NoMove()
    {
        foreach (Animal a in Tiles())
        {
            a.id = (a.ax + 3 * a.ay) % 6 + 1;
            a.state = 1;
        }
    }

    // Row 0 becomes 6 6 3 4 ... with a 6 at (2,1): "drag 2 1 2 0" makes the run (0,0)-(2,0).
    public static void Run3()
    {
        Fill();
        At(0, 0).id = At(1, 0).id = 6;
    }

    public static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    public static Game TheGame()
    {
        return GameObject.Find("Game").GetComponent<Game>();
    }

    public static GameScreen Screen()
    {
        return GameObject.Find("GameScreen").GetComponent<GameScreen>();
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }
}
