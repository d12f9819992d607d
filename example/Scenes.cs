// The scenes that the scripts load by name, laid out as the engine's scene files would hold them,
// in build order. Sprites and sounds are blank placeholders.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Registers the scene builders that the engine stub runs on a load, in build order: StartScreen at
/// index 0, Stage0 to Stage5 at 1 to 6, then the three endings. Each builder creates objects with
/// Make and Add and wires the game's behaviours to each other through public fields, as a scene
/// file's references would. Stages lie on a 10 by 6 grid of unit cells. The stage number's parity
/// chooses between EnemyAI with GameOverHandler on even stages and EnemyAI1 with GameOverHandler1
/// on odd ones. Objects passed through Hidden start inactive, so the engine does not wake their
/// behaviours when the scene loads.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This order fixes the endings' build indices after the six stages: NormalEnding 7, BadEnding
    /// 8, GoodEnding 9.
    /// </summary>
    public static readonly string[] Endings = { "NormalEnding", "BadEnding", "GoodEnding" };

    public static void Register()
    {
        Engine.AddScene("StartScreen", StartScreen);
        for (int n = 0; n <= 5; n++)
        {
            // The copy is needed because every lambda would otherwise share the single loop
            // variable n and all see its final value, 6.
            int stage = n;
            Engine.AddScene("Stage" + stage, () => Stage(stage));
        }
        foreach (string ending in Endings)
        {
            Engine.AddScene(ending, () => Ending(ending));
        }
    }

    public static void StartScreen()
    {
        // Inactive, only the Start button's target, so the first stage's CrystalManager is the one
        // kept through loads, with its door.
        CrystalManager crystalManager = Add<CrystalManager>("CrystalManager");
        Hidden(crystalManager.gameObject);
        MakeButton("Start", crystalManager.StartNewGame, null);
        ClickSound();
    }

    /// <summary>
    /// Stage n on a 10 x 6 grid: the Player at (1,1), a wall at x 5 from y 0 to 3, the enemy at
    /// (8,1), the door at (9,5), two crystals in Stage1 to Stage5.
    /// </summary>
    public static void Stage(int n)
    {
        GameObject player = Make("Player", 1, 1);
        // Program's commands find the player through this tag on every input line.
        player.tag = "Player";
        Box(player, false);

        GameObject hud = Make("HUD");
        TextMeshProUGUI crystalText = Text("CrystalText", "0", hud);
        crystalText.gameObject.tag = "CrystalUI";

        // Stage0 gets the plain Door and stages 1 to 4 their numbered doors. The default arm gives
        // Door5 to stage 5 and to any larger n.
        MonoBehaviour door = n switch
        {
            0 => Add<Door>("Door", 9, 5),
            1 => Add<Door1>("Door1", 9, 5),
            2 => Add<Door2>("Door2", 9, 5),
            3 => Add<Door3>("Door3", 9, 5),
            4 => Add<Door4>("Door4", 9, 5),
            _ => Add<Door5>("Door5", 9, 5)
        };
        // Only Stage0's door collider is a trigger; the other stages' doors are not.
        Box(door.gameObject, n == 0);

        CrystalManager crystalManager = Add<CrystalManager>("CrystalManager");
        // The same door object goes to CrystalManager here and to KeyManager below.
        crystalManager.targetOnAllCollected = door;
        if (n > 0)
        {
            // The count is global, so each stage's target takes in the crystals of the stages before.
            crystalManager.totalCrystalsInLevel = 2 * n;
            // Every stage from 1 on reuses the IDs A and B at (2,3) and (7,3). For example, Stage3
            // sets a target of 2 × 3 = 6.
            Crystal("A", 2, 3);
            Crystal("B", 7, 3);
        }

        KeyManager keyManager = Add<KeyManager>("KeyManager");
        keyManager.targetOnAllKeys = door;
        // The key at (1,4) and the hole at (3,1) have trigger boxes, so the player's non-trigger
        // box still produces enter messages with them.
        Box(Make("Key", 1, 4), true).gameObject.AddComponent<Key>();
        Box(Make("Hole", 3, 1), true).gameObject.AddComponent<Hole>();

        // Stage1's walls go on layer Obstacle1, which is not in the mask handed to the grid below.
        // Every other stage's walls use Obstacle.
        int wallLayer = LayerMask.NameToLayer(n == 1 ? "Obstacle1" : "Obstacle");
        // The walls fill (5,0) to (5,3), leaving (5,4) and (5,5) as the only open cells of column
        // 5.
        for (int y = 0; y < 4; y++)
        {
            Box(Make("Wall", 5, y), false).gameObject.layer = wallLayer;
        }
        GridManager grid = Add<GridManager>("Grid");
        grid.gridSize = new Vector2Int(10, 6);
        grid.obstacleMask = LayerMask.GetMask("Obstacle");
        // Pathfinding sits on the grid's own object. FindPath looks up the GridManager by search
        // the first time it is called.
        grid.gameObject.AddComponent<Pathfinding>();

        GameManager gameManager = Add<GameManager>("GameManager");
        gameManager.player = player;
        // The GameManager exists before the enemy is built, so the enemy's AI can be handed it.
        gameManager.enemy = Enemy(n, player.transform, gameManager);
        Add<TimeManager>("TimeManager");

        // A trigger box at (7,5). Its panel starts hidden.
        JumpscareHandler jumpscare = Add<JumpscareHandler>("Jumpscare", 7, 5);
        Box(jumpscare.gameObject, true);
        jumpscare.jumpscarePanel = Hidden(Text("JumpscarePanel", "BOO!", null).gameObject);
        jumpscare.jumpscareSound = new AudioClip();

        GameOverHandler gameOver = Add<GameOverHandler>("GameOverHandler");
        GameObject panel = Hidden(Text("GameOverPanel", "GAME OVER", null).gameObject);
        gameOver.gameOverUI = panel;
        gameOver.jumpscareImage = Hidden(Add<Image>("JumpscareImage").gameObject);
        gameOver.backjumpscareImage = Hidden(Add<Image>("BackJumpscareImage").gameObject);
        gameOver.jumpscareAudio = gameOver.gameObject.AddComponent<AudioSource>();
        gameOver.buttonClickSound = gameOver.gameObject.AddComponent<AudioSource>();
        gameOver.crystalUI = crystalText.gameObject;

        // Where EnemyAI1 walks, the panel's buttons call GameOverHandler1, which shares the panel,
        // images and jumpscare sound and clicks with its own sound.
        MonoBehaviour buttons = gameOver;
        // Odd stages 1, 3 and 5 use the same test that Enemy uses to choose EnemyAI1.
        if (n % 2 == 1)
        {
            GameOverHandler1 gameOver1 = Add<GameOverHandler1>("GameOverHandler1");
            gameOver1.gameOverUI = panel;
            gameOver1.jumpscareImage = gameOver.jumpscareImage;
            gameOver1.backjumpscareImage = gameOver.backjumpscareImage;
            gameOver1.jumpscareAudio = gameOver.jumpscareAudio;
            gameOver1.buttonClickSound = gameOver1.gameObject.AddComponent<AudioSource>();
            buttons = gameOver1;
        }
        // Each pair is a button name and a method name on the chosen handler.
        // Delegate.CreateDelegate throws ArgumentException if that handler has no matching
        // parameterless void instance method, which would abort laying out the stage.
        foreach ((string button, string method) in new[] { ("Restart", "Restart"), ("RestartStage0", "RestartStage0"), ("Retry", "OnRestartButton"), ("Exit", "OnExitButton"), ("Quit", "Quit") })
        {
            MakeButton(button, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), buttons, method), panel);
        }

        DialogManager dialog = Add<DialogManager>("DialogManager");
        // The out arguments write the image and text fields straight into the DialogManager. The
        // returned object is the hidden DialogUI root.
        dialog.dialogUI = DialogUI(out dialog.dialogBoxImage, out dialog.nameText, out dialog.dialogText, out dialog.leftCharacterImage, out dialog.rightCharacterImage);
        dialog.managerBase = hud;
        dialog.dialogLines = new[]
        {
            new DialogLine { name = "You", text = "Stage " + n + "... where am I?", showLeftCharacter = true, leftCharacterSprite = new Sprite(), dialogBoxSprite = new Sprite() },
            new DialogLine { name = "Voice", text = "Find the key. Run.", showRightCharacter = true, rightCharacterSprite = new Sprite() }
        };
        ClickSound();
    }

    public static void Ending(string name)
    {
        // Endings get a GameManager with no player or enemy assigned.
        Add<GameManager>("GameManager");
        GameObject menu = Make("EndingMenu");
        EndingSceneManager endingScene = Add<EndingSceneManager>("EndingSceneManager");
        endingScene.timeText = Text("TimeText", "", menu);
        // Restart and Quit are built with no listener; they are only handed to EndingSceneManager.
        endingScene.restartButton = MakeButton("Restart", null, menu);
        endingScene.quitButton = MakeButton("Quit", null, menu);

        EndingDialogManager dialog = Add<EndingDialogManager>("EndingDialogManager");
        dialog.dialogUI = DialogUI(out dialog.dialogBoxImage, out dialog.nameText, out dialog.dialogText, out dialog.leftCharacterImage, out dialog.rightCharacterImage);
        dialog.managerBase = menu;
        dialog.dialogLines = new[]
        {
            new EndingDialogLine { name = "Voice", text = name == "GoodEnding" ? "All ten crystals. You are free." : name == "NormalEnding" ? "You got out, but not whole." : "The dark keeps you." },
            new EndingDialogLine { name = "You", text = "It is over.", showLeftCharacter = true, leftCharacterSprite = new Sprite() }
        };
    }

    static GameObject Enemy(int n, Transform player, GameManager gameManager)
    {
        // The enemy starts at (8,1) with a trigger box, three cells right of the wall column.
        GameObject enemy = Make("Enemy", 8, 1);
        Box(enemy, true);
        enemy.AddComponent<SpriteRenderer>();
        // Even stages 0, 2 and 4 use EnemyAI with left and right sprites only. Odd stages use
        // EnemyAI1 with sprites for all four directions.
        if (n % 2 == 0)
        {
            EnemyAI ai = enemy.AddComponent<EnemyAI>();
            ai.player = player;
            ai.gameManager = gameManager;
            ai.leftWalkSprites = new[] { new Sprite(), new Sprite() };
            ai.rightWalkSprites = new[] { new Sprite(), new Sprite() };
            ai.leftIdleSprite = new Sprite();
            ai.rightIdleSprite = new Sprite();
        }
        else
        {
            EnemyAI1 ai = enemy.AddComponent<EnemyAI1>();
            ai.player = player;
            ai.gameManager = gameManager;
            ai.upWalkSprites = new[] { new Sprite(), new Sprite() };
            ai.downWalkSprites = new[] { new Sprite(), new Sprite() };
            ai.leftWalkSprites = new[] { new Sprite(), new Sprite() };
            ai.rightWalkSprites = new[] { new Sprite(), new Sprite() };
            ai.upSprite = new Sprite();
            ai.downSprite = new Sprite();
            ai.leftSprite = new Sprite();
            ai.rightSprite = new Sprite();
        }
        return enemy;
    }

    static void Crystal(string id, float x, float y)
    {
        // The object is named CrystalA or CrystalB. Its trigger box lets the player's entry reach
        // its components.
        GameObject crystal = Box(Make("Crystal" + id, x, y), true).gameObject;
        crystal.AddComponent<CrystalData>().crystalID = id;
        crystal.AddComponent<CollectibleCrystal>();
    }

    static GameObject DialogUI(out Image box, out TextMeshProUGUI nameText, out TextMeshProUGUI lineText, out Image left, out Image right)
    {
        // The name, line and both character images are children of this box, so hiding its object
        // hides the whole dialog.
        box = Add<Image>("DialogUI");
        nameText = Text("Name", "", box.gameObject);
        lineText = Text("Line", "", box.gameObject);
        left = Add<Image>("LeftCharacter", 0, 0, box.gameObject);
        right = Add<Image>("RightCharacter", 0, 0, box.gameObject);
        return Hidden(box.gameObject);
    }

    static void ClickSound()
    {
        ClickSoundOnMouseDown click = Add<ClickSoundOnMouseDown>("ClickSound");
        click.buttonClickSound = click.gameObject.AddComponent<AudioSource>();
    }

    static Button MakeButton(string name, UnityAction action, GameObject parent)
    {
        Button button = Add<Button>(name, 0, 0, parent);
        // A null action, as the ending buttons pass, adds no listener.
        if (action != null)
        {
            button.onClick.AddListener(action);
        }
        // The label's text is the button's own name, which is how buttons appear in Program's
        // screen line.
        Text(name + "Label", name, button.gameObject);
        return button;
    }

    static TextMeshProUGUI Text(string name, string text, GameObject parent)
    {
        TextMeshProUGUI label = Add<TextMeshProUGUI>(name, 0, 0, parent);
        label.text = text;
        return label;
    }

    static BoxCollider2D Box(GameObject gameObject, bool isTrigger)
    {
        BoxCollider2D box = gameObject.AddComponent<BoxCollider2D>();
        // With 0.8 boxes, Overlaps needs |dx| < (0.8 + 0.8) / 2 = 0.8 on both axes. Boxes in
        // neighbouring cells, 1 apart, never touch, and two in the same cell always do.
        box.size = new Vector2(0.8f, 0.8f);
        box.isTrigger = isTrigger;
        return box;
    }

    static GameObject Hidden(GameObject gameObject)
    {
        gameObject.SetActive(false);
        return gameObject;
    }

    static T Add<T>(string name, float x = 0, float y = 0, GameObject parent = null) where T : Component, new()
    {
        return Make(name, x, y, parent).AddComponent<T>();
    }

    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, y, 0);
        // Without a parent the object is a root, which Engine.Load destroys on the next scene load
        // unless it has been marked kept.
        if (parent != null)
        {
            gameObject.transform.parent = parent.transform;
        }
        return gameObject;
    }
}
