/*
 * Runs the demo as a console loop. It loads the scene, sends Start once and prints the state. It
 * then turns each input line into either an engine-side action (frames, key presses, mouse moves,
 * scroll, pointer over the GUI) or a call to one of the controller's public methods, printing the
 * state again after each accepted command. The loop ends at end of input, or once Application.Quit
 * has set quitRequested, which a frame does on Escape (J18). Frame is shared with the tests, so
 * both drive Update the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The host that stands where the engine would: it loads the demo scene, calls Start once, then
/// reads one command a line (a UI event, frames or input) and prints what a player would see.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Output then formats numbers with "." on any machine; parsing passes InvariantCulture
        // explicitly as well.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        UVFreeDemoController demo = DemoScene.Load();
        demo.SendMessage("Start");
        Show(demo);

        string line;
        // The quit flag is checked before reading, so the loop stops at once after a quitting
        // frame instead of waiting for another line.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so "frame   3" works, and a blank line gives no words and
            // is skipped without printing anything.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (Apply(demo, words))
                Show(demo);
            else
                Console.WriteLine("unknown command or method: " + line.Trim());
        }
        if (Application.quitRequested)
            Console.WriteLine("the application quit");
    }

    /// <summary>One frame: Update with the input as it stands, then the one-frame input is spent.</summary>
    public static void Frame(UVFreeDemoController demo)
    {
        demo.SendMessage("Update");
        // This must come after Update: a key pressed before the frame is "down" in exactly that
        // Update, and a scroll counts for one frame only.
        Input.EndFrame();
    }

    static bool Apply(UVFreeDemoController demo, string[] words)
    {
        string argument = words.Length > 1 ? words[1] : null;
        // With no argument, TryParse gets null and fails, so hasNumber is false.
        bool hasNumber = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        // Enum.TryParse also accepts a numeric string such as "42", which yields an undefined
        // KeyCode; IsDefined rejects that. Parsing ignores case, so "escape" works.
        bool isKey = Enum.TryParse(argument, true, out KeyCode key) && Enum.IsDefined(key);
        switch (words[0])
        {
            case "frame" when argument == null || hasNumber:
                // The count is compared as a float, so "frame 2.5" runs 3 frames (i = 0, 1, 2).
                // "frame 0" or a negative count runs none but still prints. Frames stop early once
                // a frame has requested quit.
                for (int i = 0; i < (hasNumber ? number : 1) && !Application.quitRequested; i++)
                    Frame(demo);
                return true;
            // When a guard fails, for example on an unknown key, the case is not taken and the
            // word falls through to the method lookup below.
            case "press" when isKey:
                Input.Press(key);
                return true;
            case "release" when isKey:
                Input.Release(key);
                return true;
            case "move" when hasNumber && words.Length > 2 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy):
                // The move is relative: "move 100 0" shifts the mouse 100 pixels right of where it
                // was. A missing or non-numeric dy fails the guard.
                Input.mousePosition += new Vector3(number, dy, 0f);
                return true;
            case "scroll" when hasNumber:
                // Scrolls add up until the next frame spends them.
                Input.Scroll(number);
                return true;
            case "overui" when argument == "on" || argument == "off":
                EventSystem.current.pointerOverGameObject = argument == "on";
                return true;
        }

        // A UI event reaches only the controller's own public methods, with a number for a slider.
        if (typeof(UVFreeDemoController).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) == null
            || argument != null && !hasNumber)
            return false;
        // SendMessage picks the overload by argument count. A public method that exists but takes
        // a different number of arguments, such as a slider method sent with no number, throws
        // MissingMethodException and the command is refused.
        try
        {
            demo.SendMessage(words[0], hasNumber ? number : null);
            return true;
        }
        catch (MissingMethodException)
        {
            return false;
        }
    }

    static void Show(UVFreeDemoController demo)
    {
        // Whichever camera is inactive is ignored. If the mesh camera is off, the terrain camera
        // is reported whatever its own state.
        Camera camera = demo.meshCamera.gameObject.activeSelf ? demo.meshCamera : demo.terrainCamera;
        Console.WriteLine("mode {0}, camera {1} at {2}; light at {3}", demo.shaderType, camera.name, camera.transform.position, demo.lightTransform.position);

        LabelButtonGroupController[] rows = { demo.uiShaderType, demo.uiShader, demo.uiTriplanarSpace, demo.uiMainTexture, demo.uiTopTexture, demo.uiBottomTexture, demo.uiModel };
        // Shown rows are listed by label text, such as "Main Texture: Rock"; hidden rows are
        // listed by their GameObject name.
        Console.WriteLine("rows: {0}; hidden: {1}", List(rows.Where(r => r.gameObject.activeSelf).Select(r => r.labelText)), List(rows.Where(r => !r.gameObject.activeSelf).Select(r => r.name)));
        Console.WriteLine("chosen: shader type {0}, triplanar space {1}; model {2}; terrain {3}",
            Chosen(demo.uiShaderType), Chosen(demo.uiTriplanarSpace), List(Shown(demo.meshModels)), List(Shown(demo.terrains)));

        // The current mesh material is printed even in terrain mode. Properties never set print as
        // defaults: an empty texture name, RGBA zero or 0.
        Material m = demo.meshMaterials[demo.currentMeshMaterialIndex];
        Console.WriteLine("material {0}: _MainTex {1}, _TopMainTex {2}, _BottomMainTex {3}, _Color {4}, _TopMultiplier {5:0.##}, _BottomMultiplier {6:0.##}, _EmissionColor {7}, _UVFREE_LOCAL {8}",
            m.name, m.GetTexture("_MainTex")?.name, m.GetTexture("_TopMainTex")?.name, m.GetTexture("_BottomMainTex")?.name, m.GetColor("_Color"),
            m.GetFloat("_TopMultiplier"), m.GetFloat("_BottomMultiplier"), m.GetColor("_EmissionColor"), m.IsKeywordEnabled("_UVFREE_LOCAL") ? "on" : "off");

        Console.WriteLine("{0}, probes {1}; {2}, ground {3}", demo.reflectionProbeButtonText.text, ShownOrHidden(demo.reflectionProbes[0].gameObject),
            demo.groundToggleButtonText.text, ShownOrHidden(demo.ground));
        // The third format section handles values that round to zero: a tiny negative zoom prints
        // "0", not "-0".
        Console.WriteLine("zoom slider {0:0.###;-0.###;0}, fog slider {1:0.###}, fog density {2:0.###}; canvas {3}; time scale {4}",
            demo.zoomSlider.value, demo.fogSlider.value, RenderSettings.fogDensity, ShownOrHidden(demo.mainCanvas.gameObject), Time.timeScale);
        Console.WriteLine("lanterns at {0}", List(demo.lanterns.Select(l => l.position.ToString())));
    }

    static string Chosen(LabelButtonGroupController group)
    {
        // Gives the first button that is not interactable, which is how SelectButton marks the
        // chosen one; with no such button, or an empty row, it gives "none".
        return group.buttons.FirstOrDefault(b => !b.interactable)?.name ?? "none";
    }

    static IEnumerable<string> Shown(IEnumerable<Component> items)
    {
        return items.Where(c => c.gameObject.activeSelf).Select(c => c.name);
    }

    static string ShownOrHidden(GameObject item)
    {
        return item.activeSelf ? "shown" : "hidden";
    }

    static string List(IEnumerable<string> items)
    {
        string list = string.Join(", ", items);
        // An empty sequence prints as "none" rather than as nothing.
        return list.Length == 0 ? "none" : list;
    }
}
