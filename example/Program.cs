/*
 * Reads commands from a reader, one per line, and turns each into input or frames on Host until
 * the input ends or Host.quit is set. Main must install the scene builders before Host.Load(0),
 * which calls the builder at index 0. Press, click, scroll and button each run one Host.Frame
 * afterwards. Frame clears pressed keys and scroll at its end, so that input is seen for exactly
 * one frame. Hold, release and mouse only change input state, and show prints the live scene
 * without advancing time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads scene 0 and plays typed commands, one a line, until the input ends or the game
/// quits. Debug lines and sounds print as they happen; show prints the screen.
/// </summary>
public static class Program
{
    #region Functions

    public static void Main()
    {
        Scenes.Install();
        Host.Load(0);
        Run(Console.In);
    }

    public static void Run(TextReader input)
    {
        string line;
        while (!Host.quit && (line = input.ReadLine()) != null)
        {
            // Anything after '#' is dropped and runs of spaces are ignored, so "press space  #
            // jump" gives the words press and space.
            string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 0) Command(words[0], words.Skip(1).ToArray());
            }
            catch (Exception e)
            {
                // Missing arguments or a bad number throw here and print the usage line. An
                // exception thrown inside a menu method arrives wrapped by Invoke, so its own
                // message is printed instead.
                Console.WriteLine((e as System.Reflection.TargetInvocationException)?.InnerException.Message ?? "usage: " + line);
            }
        }
    }

    static void Command(string command, string[] args)
    {
        switch (command)
        {
            case "press": Host.Press(args[0]); Host.Frame(); break;
            case "hold": Host.Hold(args[0], true); break;
            case "release": Host.Hold(args[0], false); break;
            case "mouse": Host.Mouse(Number(args[0]), Number(args[1])); break;
            case "click": Host.Press("mouse0"); Host.Frame(); break;
            case "scroll": Host.Scroll(Number(args[0])); Host.Frame(); break;
            // Seconds become whole frames of Host.frame (0.02), so "wait 1" runs 50 frames.
            case "wait": for (int i = 0; i < Math.Round(Number(args[0]) / Host.frame); i++) Host.Frame(); break;
            case "button": Button(args[0]); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command: " + command); break;
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    //A menu button: calls the method on the scene's Menu in one frame
    static void Button(string name)
    {
        // GetMethod finds public methods only and matches the name case by case. If there is no
        // Menu in the scene, an instance method has no target, so Invoke throws and Run prints the
        // usage line.
        var method = typeof(Menu).GetMethod(name);
        if (method == null) Console.WriteLine("no button " + name);
        else method.Invoke(UnityEngine.Object.FindObjectOfType<Menu>(), null);
        Host.Frame();
    }

    static void Show()
    {
        GameObject[] live = Host.Live().ToArray();
        Console.WriteLine("scene " + Host.sceneIndex);
        Console.WriteLine(string.Join(" | ", Host.Components<Text>().Select(t => t.text)));
        Console.WriteLine(string.Join(" | ", Host.Components<Slider>().Select(s => s.name + " " + s.value + "/" + s.maxValue)));
        Player player = UnityEngine.Object.FindObjectOfType<Player>();
        if (player != null && player.hotbar != null)
        {
            // A slot gets a * when the selector sits on it, within 0.001 units.
            Console.WriteLine("hotbar:" + string.Concat(player.hotbar.Select(i => (Vector3.Distance(i.transform.position, player.hotbarSelect.transform.position) < 0.001f ? " *" : " ") + Icon(i))));
            Transform slots = GameObject.FindGameObjectWithTag("Crafter").transform;
            // The first three children of the Crafter-tagged object are read as the core slots, in
            // the order Scenes builds them.
            Console.WriteLine("core slots:" + string.Concat(Enumerable.Range(0, 3).Select(i => " " + Icon(slots.GetChild(i).gameObject))));
            Console.WriteLine("player " + player.transform.position);
        }
        Console.WriteLine("canvases: " + string.Join(", ", live.Where(g => g.name.EndsWith("Canvas")).Select(g => g.name)));
        Console.WriteLine(Field("enemies", live.Where(g => g.GetComponent<Enemy>() != null)));
        Console.WriteLine(Field("spiders", live.Where(g => g.GetComponent<Spider>() != null)));
        Console.WriteLine(Field("pickups", live.Where(g => g.tag == "Pickup" && !g.GetComponent<Ranged>().equipped)));
    }

    //How many lie on the field, and where
    static string Field(string what, IEnumerable<GameObject> objects)
    {
        return what + " " + objects.Count() + ":" + string.Concat(objects.Select(g => " " + g.transform.position));
    }

    static string Icon(GameObject image)
    {
        SpriteRenderer icon = image.GetComponent<SpriteRenderer>();
        return icon.sprite == null ? "[ ]" : "[" + icon.sprite.name + " " + icon.color + "]";
    }

    #endregion
}
