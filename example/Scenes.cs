/*
 * Builds the game's two scenes in code. Open gives Build to the engine, loads the scene and runs
 * one frame. Menu and Level create the scripts and set their numbers. Wire then fills each
 * still-empty public engine reference through reflection, with a part named after its field that
 * Part makes or finds. Parts wanted as plain GameObjects start inactive, so the builders switch on
 * those that must show.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does the scene files' part: builds CanvasScene and Level from the real classes, with an object
/// of its own, named after the field, for every reference that their public fields need.
/// </summary>
public static class Scenes
{
    public const float FrameLength = 1f / 60f;

    /// <summary>
    /// Loads the scene and runs its first frame, so that its Starts have run.
    /// </summary>
    public static void Open(string name)
    {
        // Set before every load, since Engine.Load calls it. It also builds any scene that game
        // code requests through SceneManager.LoadScene, at the end of a frame.
        Engine.build = Build;
        Engine.Load(name);
        // Awake already ran as each component was added; this frame sends Start and a first
        // Update.
        Engine.Frame(FrameLength);
    }

    public static void Wait(float seconds)
    {
        // Rounded to whole frames: 1.5 s gives 90 frames, while 0.005 s or a negative time gives
        // none.
        double frames = Math.Round(seconds / FrameLength);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(FrameLength);
        }
    }

    public static GameObject Find(string name)
    {
        return Engine.objects.FirstOrDefault(o => o.name == name);
    }

    static void Build(string name)
    {
        if (name == "CanvasScene")
        {
            Menu();
        }
        else if (name == "Level")
        {
            Level();
        }
    }

    static void Menu()
    {
        CarSelect cars = new GameObject("CarSelect").AddComponent<CarSelect>();
        // guns0 to guns4 and gunsInfo0 to gunsInfo4 are new inactive objects set before Wire,
        // which leaves filled fields alone.
        cars.guns = Enumerable.Range(0, 5).Select(i => Part("guns" + i, typeof(GameObject)) as GameObject).ToArray();
        cars.gunsInfo = Enumerable.Range(0, 5).Select(i => Part("gunsInfo" + i, typeof(GameObject)) as GameObject).ToArray();
        cars.Values = new[] { 0, 300, 600, 900, 1200 };
        Wire(cars, "");
        // Part makes a GameObject reference inactive, so this panel has to be switched on after
        // wiring.
        cars.gunSelection.SetActive(true);
        Wire(new GameObject("CarControlsSettings").AddComponent<CarControlsSettings>(), "");
        new GameObject("HideItem").AddComponent<HideItem>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
    }

    static void Level()
    {
        GameStateManager game = new GameObject("GameStateManager").AddComponent<GameStateManager>();
        game.gameObject.AddComponent<AudioSource>();
        Wire(game, "", "checkfailed");
        // These HUD objects were created inactive by Wire, so this must follow it.
        foreach (GameObject hud in new[] { game.timeBar, game.objectiveButtonSBG, game.rewardVideoBtn, game.pauseButton })
        {
            hud.SetActive(true);
        }
        game.objectiveTextTyper.gameObject.AddComponent<Text>();
        game.objectiveTextTyperwithOutCutScene.gameObject.AddComponent<Text>();
        game.ambientSound.onValueChanged.AddListener(on => game.Set_AmbientSound());
        game.ambientMusic.onValueChanged.AddListener(on => game.Set_AmbientMusic());

        new GameObject("controlsCanvas") { tag = "cutScene2" }.AddComponent<Canvas>();
        GameObject player = new GameObject("Player") { tag = "Player" };

        LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();
        level.player = player;
        level.levelCash = 50;
        level.useTime = true;
        level.minutes = 1;
        level.seconds = 30;
        level.levelObjective = "Destroy both enemy cars.";
        // The canvas above is named controlsCanvas and only tagged cutScene2, so Wire finds no
        // object named cutScene2 and creates a new inactive one. player is already set, and the
        // string objective is not an engine reference.
        Wire(level, "");

        EnemyManager enemies = new GameObject("EnemyManager").AddComponent<EnemyManager>();
        enemies.enemies = new[] { Enemy("Enemy1", new Vector3(0, 0, 30)), Enemy("Enemy2", new Vector3(30, 0, 0)) };
        new GameObject("MouseController").AddComponent<MouseController>();
        new GameObject("AdsManager").AddComponent<AdsManager>();
    }

    /// <summary>
    /// An enemy with its parts named "NAME.field"; its bullet prefab is kept inactive.
    /// </summary>
    static GameObject Enemy(string name, Vector3 position)
    {
        GameObject enemy = new GameObject(name) { tag = "Enemy" };
        enemy.transform.position = position;
        enemy.AddComponent<Animator>();
        enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<CapsuleCollider>();
        EnemyAI ai = enemy.AddComponent<EnemyAI>();
        ai.maxHealth = 100;
        ai.fireRate = 1;
        ai.inAccuracy = 1;
        ai.bulletspeed = 20;
        GameObject bullet = new GameObject(name + ".bullet");
        bullet.SetActive(false);
        ai.bullet = bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<Bullet>();
        // The prefix gives each enemy its own parts, such as Enemy1.healthRoot, rather than one
        // shared object found by name; player is left unwired.
        Wire(ai, name + ".", "player");
        foreach (GameObject child in new[] { ai.healthRoot, ai.bulletSpawner })
        {
            child.SetActive(true);
            // Parent is set before position because the position setter stores the offset from the
            // parent. Enemy1's children end at world (0, 1, 30) with a local offset of (0, 1, 0).
            child.transform.parent = enemy.transform;
            child.transform.position = position + new Vector3(0, 1, 0);
        }
        return enemy;
    }

    /// <summary>
    /// Fills each empty public reference of the script, arrays with one part.
    /// </summary>
    static void Wire(MonoBehaviour script, string prefix, params string[] skip)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // Skips fields already set, names in skip, and types that are not engine objects, such
            // as strings, numbers or arrays of them. Only fields that the script's own class
            // declares are considered.
            if (field.GetValue(script) != null || skip.Contains(field.Name) || !typeof(Object).IsAssignableFrom(type))
            {
                continue;
            }
            Object part = Part(prefix + field.Name, type);
            if (field.FieldType.IsArray)
            {
                Array one = Array.CreateInstance(type, 1);
                one.SetValue(part, 0);
                field.SetValue(script, one);
            }
            else
            {
                field.SetValue(script, part);
            }
        }
    }

    /// <summary>
    /// A blank clip or sprite, a new inactive object, or a component on the object of that name.
    /// </summary>
    static Object Part(string name, Type type)
    {
        if (type == typeof(AudioClip) || type == typeof(Sprite))
        {
            Object art = (Object)Activator.CreateInstance(type);
            art.name = name;
            return art;
        }
        // An existing object of that name is reused, so same-named fields on different scripts
        // share one object; a component is added only if the object lacks one of that type.
        GameObject owner = Find(name);
        if (owner == null)
        {
            owner = new GameObject(name);
            // Only objects made for a GameObject field start inactive; component holders stay
            // active so that the engine starts and updates their scripts.
            owner.SetActive(type != typeof(GameObject));
        }
        return type == typeof(GameObject) ? owner : owner.GetComponent(type) ?? owner.AddComponent(type);
    }
}
