// The host's part, on the engine stand-in in stubs/: builds the menu and one level in code, feeds
// typed commands to the frame loop and prints what the screen would show.
using System;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Host calls this once a scene change is due and before the old scene's objects are dropped, so
// the outgoing scene gets printed one last time.
Host.beforeLoad = Example.Screen;
// Build index 0 is Menu, because Start adds Menu before Level.
Example.Start(0);
Example.Screen();
// ReadLine gives null at the end of input, which ends the loop; every line, blank ones too, goes
// to Run.
for (string line; (line = Console.ReadLine()) != null;)
{
    // A bad count or key name makes int.Parse or Enum.Parse throw, and a ui method that the script
    // lacks gives a null reference; the catch reports the line and the loop goes on.
    try
    {
        Example.Run(line);
    }
    catch (Exception e)
    {
        Console.WriteLine($"can't run \"{line}\": {e.Message}");
    }
    // The screen is printed after every line, whether or not it ran.
    Example.Screen();
}

public static class Example
{
    /// <summary>
    /// Walls go on this layer and each player's mask is 1 &lt;&lt; 8, which is 256, so the mask
    /// takes in walls alone.
    /// </summary>
    const int WallLayer = 8;

    public static void Start(int scene)
    {
        // Clearing first keeps repeated Start calls, one per test, from stacking up scenes;
        // Host.Start also unmarks objects kept from an earlier run, so its Load drops them all.
        Host.scenes.Clear();
        Host.scenes.Add(Menu);
        Host.scenes.Add(Level);
        Host.Start(scene);
    }

    /// <summary>hold KEY... FRAMES, wait FRAMES, click NAME, ui NAME METHOD, gizmos.</summary>
    public static void Run(string line)
    {
        // RemoveEmptyEntries lets words be split by several spaces; an empty line leaves no words,
        // so FirstOrDefault gives null and the default case reports it.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Only click and ui use this; for hold and wait the second word is a key or a count and
        // the lookup goes unused.
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        switch (words.FirstOrDefault())
        {
            case "hold":
            case "wait":
                // The keys are the words between the command and the last one, so "hold RightArrow
                // UpArrow 10" holds two keys for 10 frames and "wait 5" holds none for 5.
                KeyCode[] keys = words[1..^1].Select(Enum.Parse<KeyCode>).ToArray();
                for (int i = int.Parse(words[^1]); i > 0; i--)
                {
                    // Each frame is one fixed step of 0.02 s, so 50 frames make one second of game
                    // time; a count of zero or less runs none.
                    Host.Frame(keys);
                }
                break;
            // A name with no object falls through to the default case; a click only sends
            // OnMouseDown to that object's scripts and runs no frame.
            case "click" when target != null:
                Host.Click(target);
                break;
            case "ui" when target != null && words.Length > 2:
                // A button or toggle on the screen, wired to that public method of the object's script.
                MonoBehaviour script = target.GetComponent<MonoBehaviour>();
                // GetComponent gives the first script added to the object, such as Player on a
                // player body, since its Transform, Collider and other parts are not
                // MonoBehaviours; GetMethod finds only public methods, and each is called with no
                // arguments.
                script.GetType().GetMethod(words[2]).Invoke(script, null);
                break;
            case "gizmos":
                Host.DrawGizmos();
                break;
            default:
                Console.WriteLine($"unknown command or object: {line}");
                break;
        }
    }

    public static void Screen()
    {
        // The null checks let this print in either scene, and a missing manager gives empty text.
        GameManager manager = GameObject.FindGameObjectWithTag("GameManager")?.GetComponent<GameManager>();
        GameObject panel = GameObject.Find("Panel");
        // Panel exists only in the menu scene, so the level prints no panel part.
        Console.WriteLine($"[scene {SceneManager.GetActiveScene().buildIndex}] music {(GameObject.Find("Music") != null ? "playing" : "gone")}"
            + $", level text \"{manager?.nextLevelText.text}\", transition {manager?.levelTransitionAnimator.lastTrigger}"
            + (panel == null ? "" : panel.activeSelf ? ", panel shown" : ", panel hidden"));
        GameController gc = GameObject.FindGameObjectWithTag("GameController")?.GetComponent<GameController>();
        // Only the level has a GameController, so the menu scene prints one line.
        if (gc == null)
        {
            return;
        }
        // players and playerToggles are filled together in Level, so index i pairs each player
        // with its toggle.
        for (int i = 0; i < gc.players.Count; i++)
        {
            Player player = gc.players[i];
            Console.WriteLine($"  {player.gameObject.name} at {player.transform.position}, {player.GetComponent<Renderer>().material.color}"
                + $", pointer {(player.pointer.activeSelf ? "on" : "off")}, {(player.reachedGoal ? "on its goal" : "off its goal")}"
                + $", animation {player.GetComponent<Animator>().lastTrigger}, toggle {(gc.playerToggles[i].isOn ? "on" : "off")}");
        }
        // Sprite and the main camera are looked up only after a GameController was found, which
        // puts this in the level, where both exist.
        Console.WriteLine($"  virtual camera follows {gc.virtualCamera.Follow?.gameObject.name}"
            + $"; billboard {GameObject.Find("Sprite").transform.rotation}, camera {Camera.main.transform.rotation}");
    }

    static void Menu()
    {
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("Music").AddComponent<MusicManager>();
        MainMenu menu = new GameObject("Menu").AddComponent<MainMenu>();
        // The menu gets a manager of its own, tagged for lookup like the level's.
        menu.levelManager = Manager();
        menu.nextLevelPanel = new GameObject("Panel");
        menu.nextLevelPanel.SetActive(false);
    }

    static GameManager Manager()
    {
        // Tagged so that FindGameObjectWithTag("GameManager") finds it; the text and the animator
        // sit on the same object.
        GameObject gameObject = new GameObject("GameManager") { tag = "GameManager" };
        GameManager manager = gameObject.AddComponent<GameManager>();
        manager.nextLevelText = gameObject.AddComponent<Text>();
        manager.levelTransitionAnimator = gameObject.AddComponent<Animator>();
        return manager;
    }

    /// <summary>Two players on a grid of whole cells, each with its goal two cells short of a wall.</summary>
    static void Level()
    {
        Camera camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // (2, 10, 1) sits above the middle of the two rows at z 0 and 2.
        camera.transform.position = new Vector3(2, 10, 1);
        // Turned 90° about x: it looks straight down at the grid.
        camera.transform.rotation = new Quaternion(0.7071068f, 0, 0, 0.7071068f);
        new GameObject("Sprite").AddComponent<Billboard>().transform.position = new Vector3(1, 0, 1);
        GameController gc = new GameObject("GameController") { tag = "GameController" }.AddComponent<GameController>();
        gc.virtualCamera = new GameObject("VirtualCamera").AddComponent<CinemachineVirtualCamera>();
        gc.gameManager = Manager();
        new GameObject("Loader").AddComponent<TemporaryLoader>();
        // Row i lies at z = 2i: the player at x 0, its goal and its corner sharing the cell at x
        // 3, and its wall at x 5, two cells on.
        for (int i = 0; i < 2; i++)
        {
            string name = "Player" + (i + 1);
            GameObject body = Box(name, 0, 2 * i, 1, false);
            body.AddComponent<Rigidbody>();
            body.AddComponent<Renderer>().material.color = i == 0 ? new Color(1, 0, 0) : new Color(0, 0, 1);
            body.AddComponent<Animator>();
            Player player = body.AddComponent<Player>();
            player.speed = 4;
            player.layerMask = 1 << WallLayer;
            player.pointer = new GameObject(name + "Pointer");
            // Only player 1 starts chosen: it alone can move, its toggle is on and, below, the
            // virtual camera follows it.
            player.canMove = i == 0;
            gc.players.Add(player);
            gc.playerToggles.Add(new GameObject(name + "Toggle").AddComponent<Toggle>());
            gc.playerToggles[i].isOn = i == 0;
            // The goal is a half-size trigger inside the full-size Corner trigger on the same
            // cell.
            GameObject goal = Box("Goal" + (i + 1), 3, 2 * i, 0.5f, true);
            goal.AddComponent<Goal>().playerName = name;
            goal.AddComponent<DrawCube>();
            Box("Corner" + (i + 1), 3, 2 * i, 1, true).tag = "Corner";
            Box("Wall" + (i + 1), 5, 2 * i, 1, false).layer = WallLayer;
        }
        gc.virtualCamera.Follow = gc.players[0].transform;
    }

    /// <summary>
    /// Every box stands at y 0 on an object of its own, with a cube collider of the given edge.
    /// </summary>
    static GameObject Box(string name, float x, float z, float size, bool trigger)
    {
        GameObject box = new GameObject(name);
        box.transform.position = new Vector3(x, 0, z);
        Collider collider = box.AddComponent<Collider>();
        collider.size = Vector3.one * size;
        collider.isTrigger = trigger;
        return box;
    }
}
