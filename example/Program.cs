/*
 * Drives one scene from text. Main loads the scene named by the single argument through
 * Scenes.Load, then splits each stdin line into words and hands them to Command. Input commands
 * only change the simulated Input state, animator states or messages, and time does not move until
 * a frames command runs Engine.Frame that many times and then prints View. State set by earlier
 * lines stays in effect for later frames.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: loads the scene named on the command line, reads input lines from stdin,
/// runs frames and prints a text view of what the scene shows.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Sets the invariant culture for the whole process, so printed numbers and vectors use a
        // dot whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A missing or extra argument ends here with exit code 1, and so does any name other than
        // the four Scenes.Load knows.
        if (args.Length != 1 || !Scenes.Load(args[0]))
        {
            Console.WriteLine("usage: dotnet run --project example -- game|hair|bear|rope  (input lines on stdin)");
            return 1;
        }
        string line;
        while ((line = Console.ReadLine()) != null)
            Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        return 0;
    }

    static void Command(string[] w)
    {
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        // A blank line gives an empty word array. Blank lines and lines starting with # are
        // skipped.
        if (w.Length == 0 || w[0].StartsWith("#"))
            return;
        try
        {
            switch (w[0])
            {
                case "mouse": Input.mousePosition = new Vector3(F(1), F(2), 0); return;
                case "press": Input.SetMouseButton(true); return;
                case "release": Input.SetMouseButton(false); return;
                case "key": Input.SetKey(Key(w[1]), true); return;
                case "keyup": Input.SetKey(Key(w[1]), false); return;
                case "axis": Input.SetAxis("Horizontal", F(1)); Input.SetAxis("Vertical", F(2)); return;
                case "state": Find(w[1]).GetComponent<Animator>().SetState(w[2], w.Length > 3 ? w[3] : null); return;
                case "send":
                    // A method name starting with OnCollision gets a Collision around the optional
                    // fourth object's Collider, and any other name gets the Collider itself.
                    // Without a fourth word that argument is null, so Engine.Call falls back to a
                    // parameterless method of that name.
                    Collider other = w.Length > 3 ? Find(w[3]).GetComponent<Collider>() : null;
                    Find(w[1]).SendMessage(w[2], w[2].StartsWith("OnCollision") ? new Collision(other) : (object)other);
                    return;
                case "frames":
                    // With frames 0 the loop never runs, so the view is printed without advancing
                    // time.
                    for (int i = 0; i < int.Parse(w[1]); i++)
                        Engine.Frame();
                    View();
                    return;
            }
            Console.WriteLine("unknown command: " + string.Join(" ", w));
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
        {
            // Only these exception types are reported and skipped, such as a missing word, a bad
            // number or an unknown object or key. Any other exception ends the program.
            Console.WriteLine("can't do '" + string.Join(" ", w) + "': " + e.Message);
        }
    }

    static KeyCode Key(string name) => Enum.TryParse(name, out KeyCode k) ? k : throw new ArgumentException("no key named " + name);

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no object named " + name);

    // Every active object with its position and what it shows.
    static void View()
    {
        Console.WriteLine($"-- {Time.time:F2} s");
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            string shows = string.Concat(go.GetComponents<Component>().Select(c => c switch
            {
                Text t => $" text \"{t.text}\"",
                TextMesh m => $" text \"{m.text}\" alpha {go.GetComponent<Renderer>()?.material.color.a:F2}",
                Slider s => $" value {s.value:F2}",
                Light l => $" intensity {l.intensity:F2}",
                Animator a => a.parameters.Count == 0 ? "" : " animator " + string.Join(" ", a.parameters.Select(p => p.Key + "=" + p.Value)),
                AudioSource au when au.isPlaying => $" playing {au.clip.name}",
                ParticleSystem p when p.isPlaying => " particles",
                _ => ""
            }));
            Console.WriteLine($"{go.name} {go.transform.position}{shows}");
        }
    }
}
