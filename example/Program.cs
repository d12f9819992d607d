// The start: does the engine's part on the stand-in in stubs/. It loads scene 0, then plays the
// game from standard input, one command a line, and shows the screen after each.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Registers the scenes, asks for scene 0 and runs one frame, then prints the screen. Each later
// input line is one command. It can press a key or mouse button, move the tagged player, run
// frames for a number of seconds, or invoke a named button's listeners, and the screen is printed
// again afterwards. The loop ends at end of input or once Application.Quit has set quitRequested.
Scenes.Register();
SceneManager.LoadScene(0);
Engine.Frame();
Console.WriteLine(Screen());

string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    GameObject player = GameObject.FindWithTag("Player");
    switch (words.FirstOrDefault())
    {
        case "space":
            Engine.PressKey(KeyCode.Space);
            Engine.Frame();
            break;
        case "click":
            Engine.PressMouse(0);
            Engine.Frame();
            break;
        // The player is looked up by tag on every line. If there is none, or either number fails
        // to parse, move falls through to the usage message.
        case "move" when words.Length == 3 && player != null && Number(words[1], out float x) && Number(words[2], out float y):
            player.transform.position = new Vector3(x, y, 0);
            Engine.Frame();
            break;
        case "wait" when words.Length == 2 && Number(words[1], out float seconds):
            Engine.Run(seconds);
            break;
        case "press" when words.Length == 2:
            // Only the first button with that name fires. An unknown name invokes nothing, yet a
            // frame still runs and the screen is printed.
            UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[1])?.onClick.Invoke();
            Engine.Frame();
            break;
        default:
            Console.WriteLine("Commands: space | click | move X Y | wait SECONDS | press BUTTON");
            // continue skips the screen print, so a bad command shows only the usage line.
            continue;
    }
    Console.WriteLine(Screen());
}

static bool Number(string word, out float value)
{
    // With the invariant culture, "1.5" parses the same whatever the machine's locale.
    return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
}

static string Screen()
{
    // Empty texts are dropped, so blank labels add no extra separators.
    var texts = UnityEngine.Object.FindObjectsOfType<TMP_Text>().Where(t => t.text != "").Select(t => t.text);
    return "[" + SceneManager.GetActiveScene().name + "] " + string.Join(" | ", texts);
}
