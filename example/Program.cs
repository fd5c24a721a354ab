/*
 * Drives the game from a console. Main opens the first scene, then splits each input line into
 * words, and Run dispatches on the first word. Commands change the scene, advance simulated time,
 * hold a key or move an object. They can also switch the ad networks on or off, or call a
 * component's public method by reflection, as a tap would. Show prints the whole screen or one
 * object's fields. Input errors are reported as a malformed line and other exceptions from game
 * code by their type, so the loop keeps running until input ends.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: does the engine's part on its stand-in and reads one typed command a line, standing
/// in for taps, until the input ends.
/// </summary>
public static class Program
{
    static readonly string[] sceneNames = { "CanvasScene", "Level" };

    public static void Main()
    {
        Scenes.Open(sceneNames[0]);
        Console.WriteLine("CanvasScene open. Commands: scene NAME, call OBJECT METHOD [ARG], wait SECONDS, key KEYCODE, move OBJECT X Y Z, ads on|off, show [OBJECT]");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
            {
                try
                {
                    Console.WriteLine(Run(words));
                }
                catch (Exception error) when (error is FormatException || error is ArgumentException || error is InvalidCastException || error is IndexOutOfRangeException)
                {
                    Console.WriteLine("malformed line: " + line);
                }
                catch (Exception error)
                {
                    Console.WriteLine("the game threw " + error.GetType().Name + ": " + error.Message);
                }
            }
        }
    }

    static string Run(string[] words)
    {
        // Looked up for any command with a second word, because the move and show guards need it;
        // a name with no object falls through to the no object case.
        GameObject named = words.Length > 1 ? Scenes.Find(words[1]) : null;
        switch (words[0])
        {
            // A missing name throws IndexOutOfRangeException, which Main reports as malformed; an
            // unknown name falls to the next case.
            case "scene" when sceneNames.Contains(words[1]):
                Scenes.Open(words[1]);
                return "scene " + words[1];
            case "scene":
                return "no scene " + words[1];
            case "call":
                return Call(words[1], words[2], words.Skip(3).ToArray());
            case "wait":
                // Time advances in whole frames of Scenes.FrameLength, so wait 1 runs 60 frames.
                Scenes.Wait(Number(words[1]));
                return "waited " + words[1] + " s";
            case "key":
                // An unknown key name makes Enum.Parse throw ArgumentException. The key is seen
                // only during the next frame, so a wait must follow for the game to notice it.
                Engine.Press(Enum.Parse<KeyCode>(words[1]));
                return words[1] + " held for the next frame";
            case "move" when named != null:
                named.transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                return words[1] + " at " + named.transform.position;
            case "ads":
                // The chained assignment gives all three ad networks one switch; any word but on
                // turns them off.
                Advertisement.hasAd = Chartboost.hasAd = MobileAds.hasAd = words[1] == "on";
                return "ads " + (MobileAds.hasAd ? "on" : "off");
            // A bare show prints the whole screen; show NAME needs the object to exist, or it
            // falls to the no object case.
            case "show" when words.Length == 1:
                return Screen();
            case "show" when named != null:
                return Describe(named);
            case "move":
            case "show":
                return "no object " + words[1];
        }
        return "unknown command: " + words[0];
    }

    /// <summary>
    /// What a tap does: calls the public method on a component of that object.
    /// </summary>
    static string Call(string objectName, string methodName, string[] args)
    {
        GameObject target = Scenes.Find(objectName);
        if (target == null)
        {
            return "no object " + objectName;
        }
        foreach (Component part in target.GetComponents<Component>())
        {
            // Components are searched in the order they were added, and the first public method
            // whose name and parameter count match is taken. For example, call AdsManager
            // ShowUnityAd runs that method with no arguments.
            MethodInfo method = part.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method != null)
            {
                object[] values = method.GetParameters().Select((p, i) => Argument(args[i], p.ParameterType)).ToArray();
                // DoNotWrapExceptions lets a game exception reach Main with its own type rather
                // than as TargetInvocationException.
                method.Invoke(part, BindingFlags.DoNotWrapExceptions, null, values, null);
                return objectName + "." + methodName + " called";
            }
        }
        return "no method " + methodName + " on " + objectName;
    }

    static object Argument(string word, Type type)
    {
        if (type == typeof(GameObject))
        {
            // A GameObject parameter is resolved by object name; an unknown name throws, and the
            // line is reported as malformed.
            return Scenes.Find(word) ?? throw new ArgumentException("no object " + word);
        }
        // Invariant culture makes 0.5 parse the same on every machine; a word that cannot become
        // the type throws FormatException or InvalidCastException.
        return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The scene, the time scale, each active object with its text, fill, value or toggle, and
    /// the saved values.
    /// </summary>
    static string Screen()
    {
        string shown = "scene " + Engine.sceneName + ", timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture) + "\nactive:";
        foreach (GameObject item in Engine.objects.Where(o => o.activeSelf))
        {
            shown += "\n  " + item.name
                + (item.GetComponent<Text>() ? " text \"" + item.GetComponent<Text>().text + "\"" : "")
                + (item.GetComponent<Image>() ? " fill " + item.GetComponent<Image>().fillAmount.ToString(CultureInfo.InvariantCulture) : "")
                + (item.GetComponent<Slider>() ? " value " + item.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture) : "")
                + (item.GetComponent<Toggle>() ? " on " + item.GetComponent<Toggle>().isOn : "");
        }
        return shown + "\nsaved: " + string.Join(", ", PlayerPrefs.saved.Select(p => p.Key + "=" + p.Value));
    }

    static string Describe(GameObject item)
    {
        string shown = item.name + " at " + item.transform.position + (item.activeSelf ? ", active" : ", inactive");
        foreach (Component part in item.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            shown += "\n  " + part.GetType().Name + (part is Behaviour behaviour && !behaviour.enabled ? " (disabled):" : ":");
            // DeclaredOnly lists only fields that the component's own class declares, so inherited
            // ones such as enabled are left out.
            foreach (FieldInfo field in part.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                shown += " " + field.Name + "=" + Value(field.GetValue(part));
            }
        }
        return shown;
    }

    static string Value(object value)
    {
        switch (value)
        {
            case Object named:
                return named.name ?? (named as Component)?.gameObject.name;
            // Strings are matched before IEnumerable because a string is also a sequence of
            // characters and would otherwise print as a list of them.
            case string text:
                return "\"" + text + "\"";
            case System.Collections.IEnumerable many:
                return "[" + string.Join(", ", many.Cast<object>().Select(Value)) + "]";
            default:
                return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
