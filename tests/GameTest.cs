using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The stand-in engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the stand-in's reset with example/'s scenes registered.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Engine.Reset();
        Scenes.Register();
    }

    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Player => GameObject.FindWithTag("Player");

    protected static string CrystalText => GameObject.FindWithTag("CrystalUI").GetComponent<TMP_Text>().text;

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    protected static GameObject Crystal(string id) => Object.FindObjectsOfType<CrystalData>().First(c => c.crystalID == id).gameObject;

    /// <summary>
    /// Loads the scene at the end of one frame; Start runs in the next.
    /// </summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Loads scene 0 and presses Start, as a player would; Stage1's Start has run.
    /// </summary>
    protected static void StartGame()
    {
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
        Click("Start");
        Engine.Frame();
    }

    protected static void Space()
    {
        Engine.PressKey(KeyCode.Space);
        Engine.Frame();
    }

    /// <summary>
    /// Completes and moves past both lines of a stage's dialog.
    /// </summary>
    protected static void EndDialog()
    {
        for (int i = 0; i < 4; i++)
        {
            Space();
        }
    }

    protected static void MovePlayer(float x, float y)
    {
        Player.transform.position = new Vector3(x, y, 0);
        Engine.Frame();
    }

    protected static void Click(string button)
    {
        Object.FindObjectsOfType<Button>().First(b => b.name == button).onClick.Invoke();
        Engine.Frame();
    }
}
