/*
 * Reads commands from standard input line by line and plays each one against the engine. Each line
 * is echoed and dispatched on its first word to a button click, a run of 1/60 s frames, a change
 * to the car's speed or drift state, a trigger message, AI input or wheel compression. After most
 * commands a couple of frames run so that loads and starts take effect, and then the screen is
 * printed; world lines are printed only where they differ from the last print. Engine calls
 * Physics on each step, which sends OnTriggerStay for the triggers the host has recorded the car
 * as inside, and drops them when game code moves the car.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Play: the console host that does Unity's part. It builds the scenes, runs frames, turns typed
/// commands into the player's touches, drives and triggers, and prints the screen.
/// </summary>
public class Host
{
    /// <summary>
    /// Thrown when the scene can't take an input; Run prints its message and no screen.
    /// </summary>
    class Refused : Exception
    {
        public Refused(string message) : base(message) { }
    }

    // The triggers the car is in; each physics step sends OnTriggerStay for the active ones.
    readonly List<Collider> inside = new List<Collider>();
    /// <summary>
    /// The car and its pose at the end of the last physics step; Physics compares against them to
    /// tell that game code has moved the car.
    /// </summary>
    CarController lastCar;
    Vector3 carPosition;
    Quaternion carRotation;
    /// <summary>
    /// World lines of the last print, so Show can print only the lines that changed.
    /// </summary>
    List<string> lastWorld = new List<string>();
    string lastScene;

    static void Main()
    {
        var host = new Host();
        string line;
        while ((line = Console.ReadLine()) != null) host.Run(line);
    }

    public Host()
    {
        // Makes "0.00" formats and parsing use a dot on any machine locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Register("MainMenu", Scenes.MainMenu);
        Engine.Register("Loading", Scenes.Loading);
        Engine.physics = Physics;
        // LoadScene only marks the scene as pending; the load happens at the end of the first
        // frame that Settle runs.
        SceneManager.LoadScene("MainMenu");
        Settle();
        Show(true);
    }

    public void Run(string line)
    {
        Console.WriteLine("> " + line);
        // Repeated spaces give no empty words, so a blank line returns after its echo.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                case "press": Press(words[1]); break;
                // Seconds become frames at 60 per second: "wait 1.5" runs 90 frames.
                case "wait": Engine.Frames((int)Math.Round(Number(words[1]) * 60)); break;
                case "drive": Rcc().speed = Number(words[1]); Settle(); break;
                // Any word other than on or off throws FormatException and is reported as
                // unreadable.
                case "drift": Rcc().driftingNow = words[1] == "on" ? true : words[1] == "off" ? false : throw new FormatException(); Settle(); break;
                case "enter": case "stay": case "exit": Trigger(words[0], words[1]); break;
                case "ai": Ai(Number(words[1]), Number(words[2]), Number(words[3])); break;
                case "wheels": Wheels(Number(words[1]), Number(words[2])); break;
                // Returns so that the changes-only print at the end doesn't follow the full one.
                case "show": Show(true); return;
                default: throw new FormatException();
            }
        }
        catch (Refused e) { Console.WriteLine(e.Message); return; }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("can't read: " + line); return; }
        Show(false);
    }

    // Two frames after a command: a scene load, or a start from a trigger, has then taken effect.
    static void Settle() => Engine.Frames(2);

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// A destroyed instance converts to false, just as null does.
    /// </summary>
    static CarController Car() => CarController.instence ? CarController.instence : throw new Refused("no car here");

    static RCC_CarControllerV3 Rcc() => Car().GetComponent<RCC_CarControllerV3>();

    // A button works only while it is shown (it and its parents active) and interactable.
    void Press(string name)
    {
        // Only components on objects active in the hierarchy are searched, so a button under a
        // hidden panel is reported as not shown.
        var button = UnityEngine.Object.FindObjectsOfType(typeof(Button)).Cast<Button>().FirstOrDefault(b => b.name == name);
        if (!button) throw new Refused(name + " is not shown");
        if (!button.interactable) throw new Refused(name + " is not interactable");
        // Runs the action that Scenes wired to the button; an exception in it is printed as its
        // type, message and first stack line, and the frames still run.
        try { Scenes.Clicks[button](); }
        catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim()); }
        Settle();
    }

    void Trigger(string verb, string name)
    {
        var car = Car().gameObject;
        if (verb == "exit")
        {
            // Exit needs a recorded, undestroyed trigger of that name, and sends OnTriggerExit
            // even if that trigger is now inactive.
            var was = inside.FirstOrDefault(t => t && t.name == name) ?? throw new Refused("the car is not in " + name);
            inside.Remove(was);
            car.SendMessage("OnTriggerExit", was);
        }
        else
        {
            // Find sees only active objects, so an inactive trigger counts as not there.
            var found = GameObject.Find(name);
            var trigger = found ? found.GetComponent<Collider>() : null;
            if (!trigger) throw new Refused(name + " is not there");
            if (!trigger.enabled) throw new Refused(name + " is switched off");
            // Only enter sends a message now; both enter and stay record the trigger once, so the
            // next physics steps send OnTriggerStay for it.
            if (verb == "enter") car.SendMessage("OnTriggerEnter", trigger);
            if (!inside.Contains(trigger)) inside.Add(trigger);
        }
        Settle();
    }

    // When the game's code has moved the car, it has left its triggers, as physics would report.
    void Physics()
    {
        var car = CarController.instence;
        // Drops triggers destroyed since the last step, such as those removed by a scene load.
        inside.RemoveAll(t => !t);
        if (!car) return;
        var moved = !car.transform.position.Equals(carPosition) || !car.transform.rotation.Equals(carRotation);
        // Exits happen only when the same car moved; a different car, or the first one seen, just
        // sets the reference pose.
        if (moved && ReferenceEquals(car, lastCar))
            foreach (var t in inside.ToArray())
            {
                inside.Remove(t);
                // Inactive triggers are dropped without an exit message.
                if (t.gameObject.activeInHierarchy) car.gameObject.SendMessage("OnTriggerExit", t);
            }
        lastCar = car;
        carPosition = car.transform.position;
        carRotation = car.transform.rotation;
        // Disabled or inactive triggers stay recorded but get no OnTriggerStay until they are
        // back.
        foreach (var t in inside.ToArray())
            if (t.enabled && t.gameObject.activeInHierarchy) car.gameObject.SendMessage("OnTriggerStay", t);
    }

    static void Ai(float throttle, float brake, float steering)
    {
        // The command gives throttle, brake and steering, while OnUpdateAI takes steering, brake
        // and throttle.
        var ai = GameObject.FindObjectsOfType(typeof(TSTrafficAI)).Cast<TSTrafficAI>().FirstOrDefault() ?? throw new Refused("no pedestrian here");
        ai.OnUpdateAI(steering, brake, throttle, false);
        Settle();
    }

    static void Wheels(float compression1, float compression2)
    {
        // The first two active wheels in object creation order get the values.
        var wheels = GameObject.FindObjectsOfType(typeof(TSSimpleCar_Wheel)).Cast<TSSimpleCar_Wheel>().ToArray();
        if (wheels.Length < 2) throw new Refused("no traffic car here");
        wheels[0].compression = compression1;
        wheels[1].compression = compression2;
        Settle();
    }

    /// <summary>Prints the active UI, then the world values that changed (all of them when asked).</summary>
    void Show(bool all)
    {
        var screen = new StringBuilder("-- " + Engine.scene + ", " + Time.time.ToString("0.00") + " s --\n");
        foreach (Transform t in Scenes.canvas.transform) Screen(t.gameObject, 1, screen);
        var world = Scenes.World();
        if (CarController.instence) world.Add("car in:" + string.Concat(inside.Where(t => t.gameObject.activeInHierarchy).Select(t => " " + t.name)));
        // A scene change prints every world line, because line positions no longer match the last
        // print.
        all |= Engine.scene != lastScene;
        for (int i = 0; i < world.Count; i++)
            if (all || i >= lastWorld.Count || world[i] != lastWorld[i]) screen.AppendLine(world[i]);
        lastWorld = world;
        lastScene = Engine.scene;
        Console.Write(screen);
    }

    static void Screen(GameObject g, int depth, StringBuilder screen)
    {
        // An inactive object hides its whole subtree.
        if (!g.activeSelf) return;
        var text = g.GetComponent<Text>();
        var button = g.GetComponent<Button>();
        var image = g.GetComponent<Image>();
        // Button takes precedence over text, and text over image; an image prints its fill only
        // when it is under 1. Indent is two spaces per level, so the canvas's children start at
        // two.
        screen.Append(' ', depth * 2).AppendLine(
            button ? "[" + g.name + "]" + (button.interactable ? "" : " (not interactable)")
            : text ? g.name + ": \"" + text.text + "\""
            : image && image.fillAmount < 1 ? g.name + " " + image.fillAmount.ToString("0.00")
            : g.name);
        foreach (Transform child in g.transform) Screen(child.gameObject, depth + 1, screen);
    }
}
