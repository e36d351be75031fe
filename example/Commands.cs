using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part for a player at a console: loads the stand-in Facility scene, turns each
/// command into input and frames, and tells in one line what the player would see.
/// </summary>
public static class Commands
{
    static readonly string[] screens = { "StartMenu", "FpsUi", "InGameMenu", "GameOverScreen", "Credits", "ContinueButton" };

    public static void start()
    {
        Engine.reset();
        // Engine.reset does not touch this static field, so it is cleared here before the new
        // scene builds its own controller.
        GameStateController.Instance = null;
        FacilityScene.register();
        SceneManager.LoadScene("Facility");
        // LoadScene only marks the scene pending; this frame builds it and starts its behaviours,
        // so describe can find the player.
        Engine.runFrame();
    }

    /// <summary>
    /// call OBJECT METHOD [ARG], press KEY, hold KEY[+KEY] SECONDS, mouse DX DY, wait SECONDS,
    /// face OBJECT.
    /// </summary>
    public static string run(string line)
    {
        // Empties are dropped, so "hold  W+LeftShift 0.5" gives hold, W+LeftShift, 0.5; a blank
        // line leaves no words[0] and lands in the catch.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "call":
                    string result = call(find(words[1]), words[2], words.Length > 3 ? words[3] : null);
                    Engine.runFrame();
                    return result + describe();
                case "press":
                    hold(words[1], 0);
                    break;
                case "hold":
                    hold(words[1], number(words[2]));
                    break;
                case "mouse":
                    Input.mouseX = number(words[1]);
                    Input.mouseY = number(words[2]);
                    Engine.runFrame();
                    break;
                case "wait":
                    frames(number(words[1]));
                    break;
                case "face":
                    face(find(words[1]));
                    break;
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "cannot run: " + line + " (" + e.Message + ")";
        }
        return describe();
    }

    static float number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void frames(float seconds)
    {
        // The frame count is rounded and is at least one: 0.5 s at 1/64 s per frame gives 32
        // frames, and 0.001 s rounds to 0 and becomes 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Time.deltaTime)); i++)
        {
            Engine.runFrame();
        }
    }

    /// <summary>Keys held for the time (at least a frame), released for one frame, then a frame to show it.</summary>
    static void hold(string keyNames, float seconds)
    {
        // Key names must match KeyCode names exactly; any other name throws ArgumentException.
        // With 0 seconds, as press passes, the keys are still held for one frame.
        KeyCode[] keys = keyNames.Split('+').Select(Enum.Parse<KeyCode>).ToArray();
        Input.keysHeld.UnionWith(keys);
        frames(seconds);
        Input.keysHeld.ExceptWith(keys);
        Input.keysReleased.UnionWith(keys);
        Engine.runFrame();
        Engine.runFrame();
    }

    static GameObject player => GameObject.FindGameObjectsWithTag("Player")[0];

    /// <summary>
    /// Degrees clockwise from +z, in [0, 360): (1, 0, 0) gives 90 and (-1, 0, 0) gives -90 + 360 =
    /// 270.
    /// </summary>
    static float yaw(Vector3 direction) => (MathF.Atan2(direction.x, direction.z) * Mathf.Rad2Deg + 360) % 360;

    /// <summary>Turns the player toward the object with the mouse, at the game's sensitivity.</summary>
    static void face(GameObject target)
    {
        float turn = yaw(target.transform.position - player.transform.position) - yaw(player.transform.forward);
        // The difference is wrapped into [-180, 180) so the turn takes the short way: 350 gives
        // (890 % 360) - 180 = -10. It is then divided by the game's mouse sensitivity to give one
        // frame of mouse motion.
        Input.mouseX = ((turn + 540) % 360 - 180) / GameStateController.Instance.mouseSensitivity;
        Engine.runFrame();
    }

    /// <summary>
    /// Active objects sort first (false before true), and OrderBy keeps list order among equals, so
    /// an active object wins over an inactive one of the same name.
    /// </summary>
    static GameObject find(string name) =>
        Engine.allObjects.Where(go => go.name == name).OrderBy(go => !go.activeInHierarchy).FirstOrDefault()
        ?? throw new ArgumentException("no object named " + name);

    /// <summary>What a button or scene event does: a public method of the object or of one of its components.</summary>
    static string call(GameObject target, string methodName, string argument)
    {
        int arguments = argument == null ? 0 : 1;
        // Candidates are the GameObject itself, then only the components on it, inactive ones
        // included. The first one with a public non-generic method of that name and the given
        // parameter count becomes the owner.
        object owner = new object[] { target }.Concat(target.GetComponentsInChildren<Component>(true).Where(c => c.gameObject == target))
            .FirstOrDefault(o => o.GetType().GetMethods().Any(m => m.Name == methodName && !m.IsGenericMethod && m.GetParameters().Length == arguments))
            ?? throw new ArgumentException("no method " + methodName + " on " + target.name);
        MethodInfo method = owner.GetType().GetMethods().First(m => m.Name == methodName && !m.IsGenericMethod && m.GetParameters().Length == arguments);
        // The word is converted to the parameter's type with invariant culture, so "0.5" becomes a
        // float; a word that cannot be parsed throws FormatException.
        object[] values = arguments == 0 ? null : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            object result = method.Invoke(owner, values);
            return method.ReturnType == typeof(void) || result is IEnumerator ? "" : "-> " + result + " | ";
        }
        catch (TargetInvocationException e)
        {
            return "error: " + e.InnerException.Message + " | ";
        }
    }

    /// <summary>Position and yaw, prompt, screens shown, keypad display, inventory and cursor.</summary>
    public static string describe()
    {
        Transform body = player.transform;
        UnityEngine.UI.Text prompt = player.GetComponent<InteractionController>().interactionText;
        string shown = string.Join(" ", screens.Where(name => Engine.allObjects.Any(go => go.name == name && go.activeInHierarchy)));
        InventoryUiController inventory = GameObject.Find("InventoryCanvas").GetComponent<InventoryUiController>();
        if (inventory.itemText.gameObject.activeInHierarchy)
        {
            shown += " Inventory[" + inventory.itemText.text + "]";
        }
        string keypad = GameObject.Find("KeypadDisplay").GetComponent<TMPro.TextMeshProUGUI>().text;
        return "at " + body.position + " yaw " + yaw(body.forward).ToString("F0", CultureInfo.InvariantCulture)
            + " | prompt \"" + (prompt.gameObject.activeInHierarchy ? prompt.text : "") + "\""
            + " | shown: " + shown.Trim()
            + (keypad.Length > 0 ? " | keypad " + keypad : "")
            + " | inventory: " + string.Join(", ", GameStateController.Instance.currentInventory)
            + " | cursor " + Cursor.lockState
            + (Application.hasQuit ? " | the game asked to quit" : "");
    }
}
