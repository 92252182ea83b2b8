using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Plays typed commands through the example's scenes, as a player does
static class Play
{
    static StringWriter output;

    //Starts at scene 0 and returns what was printed
    public static string Start(params string[] commands)
    {
        output = new StringWriter();
        Console.SetOut(output);
        Scenes.Install();
        Host.Load(0);
        return Then(commands);
    }

    //Goes on and returns what was printed since the last call
    public static string Then(params string[] commands)
    {
        Program.Run(new StringReader(string.Join("\n", commands)));
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    //Play, then walk onto the gun that lies beside the player
    public static Player Armed(params string[] commands)
    {
        Start(new[] { "button Play", "hold d", "wait 0.5", "release d" }.Concat(commands).ToArray());
        return Find<Player>();
    }

    public static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();
    public static T[] All<T>() where T : Component => Host.Components<T>().ToArray();
    public static GameObject Tagged(string tag) => GameObject.FindGameObjectWithTag(tag);
    public static int Count(string text, string part) => text.Split('\n').Count(line => line.Trim() == part);

    public static GameObject Spawn(GameObject prefab, float x, float y) => UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
    public static Ranged Gun(float x, float y) => Spawn(Find<Crafter>().weaponTemplate, x, y).GetComponent<Ranged>();
    public static string Text(string name) => GameObject.FindGameObjectsWithTag("Untagged").First(g => g.name == name).GetComponent<UnityEngine.UI.Text>().text;
}
