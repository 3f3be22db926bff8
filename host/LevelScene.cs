// What the Level scene holds (scene files do not exist): the objects and components its scene file
// would place. The host builds it when the Level scene loads; the tests build it the same way.
using System.Reflection;
using UnityEngine;

internal static class LevelScene
{
    /// <summary>
    /// The game view (camera and launcher), the reaction logic, the end sequences, the slide-out
    /// notices, the shot modifiers the in-level boosters add to, the kids' power-up buttons (their
    /// prefabs are art), the gameplay recorder for analytics and the Level, which loads the level
    /// the scene service holds.
    /// </summary>
    public static Level Build()
    {
        var view = new GameObject("GameView");
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.orthographicSize = 8;
        camera.transform.SetParent(view.transform, false);
        new GameObject("Reactions").AddComponent<Reaction.ReactionLogic>();
        view.AddComponent<Sequence.WinLevel>();
        view.AddComponent<Sequence.LoseLevel>();
        new GameObject("Slideouts").AddComponent<Slideout.SlideoutQueue>();
        new GameObject("BubbleModifiers").AddComponent<BubbleModifierController>();

        var launcher = new GameObject("Launcher");
        launcher.transform.SetParent(view.transform, false);
        launcher.AddComponent<BucketBubbleQueue>();
        var dispenser = launcher.AddComponent<BubbleDispenser>();
        dispenser.AddLocation(Slot(launcher, "Shooter", new Vector3(0f, -6f)));
        dispenser.AddLocation(Slot(launcher, "Next", new Vector3(-1.5f, -6.8f)));
        launcher.AddComponent<ShooterController>();
        launcher.AddComponent<PowerUps.PowerUpManager>();
        launcher.AddComponent<AimLine>();
        launcher.AddComponent<TurnStatusMonitor>();

        // The view pans down while the board hangs below the touch line, and back up (no higher
        // than where it starts) as the board empties.
        var touchLine = Slot(view, "TouchLine", new Vector3(0f, -3f));
        var top = new GameObject("ViewBoundary").transform;
        foreach (BaseMoveCamera pan in new BaseMoveCamera[] { view.AddComponent<MoveCameraDown>(), view.AddComponent<MoveCameraUp>() })
        {
            SetField(pan, "gameView", view);
            SetField(pan, "touchLine", touchLine);
            SetField(pan, "viewBoundary", top);
        }

        new GameObject("PowerUpButtons").AddComponent<PowerUps.PowerUpButtonPopulator>();
        new GameObject("GameplayData").AddComponent<Analytics.AnalyticsGameplayData>();
        return new GameObject("Level").AddComponent<Level>();
    }

    /// <summary>
    /// What the BossLevel scene holds: the boss (its animator, controller, the placer its
    /// SpawnPuzzle state uses and the hit a blast gives it), the boss's health display (its
    /// sprites and hit particles are art), the Level scene's objects, and the boss's win and lose
    /// sequences with their popups in place of the plain ones.
    /// </summary>
    public static Level BuildBoss()
    {
        var boss = new GameObject("Boss");
        boss.tag = "Bubble";
        boss.AddComponent<Animator>();
        var controller = boss.AddComponent<Caldevan.BossMode.BossController>();
        boss.AddComponent<Caldevan.BossMode.BossBubblePlacer>();
        SetField(boss.AddComponent<Caldevan.BossMode.BossBubbleHit>(), "controller", controller);

        var health = new GameObject("BossHealth", typeof(RectTransform)).AddComponent<Caldevan.BossMode.BossHealthDisplay>();
        SetField(health, "hpContainer", health.transform);
        SetField(health, "fullSprite", Resources.Load<Sprite>("BossHpFull"));
        SetField(health, "emptySprite", Resources.Load<Sprite>("BossHpEmpty"));
        SetField(health, "hitParticles", Resources.Load<GameObject>("BossHitParticles"));

        Level level = Build();
        GameObject view = GameObject.Find("GameView");
        Object.DestroyImmediate(view.GetComponent<Sequence.WinLevel>());
        Object.DestroyImmediate(view.GetComponent<Sequence.LoseLevel>());
        SetField(view.AddComponent<Sequence.WinBossLevel>(), "popupType", UI.Popup.PopupType.WinBossLevel);
        SetField(view.AddComponent<Sequence.LoseBossLevel>(), "popupType", UI.Popup.PopupType.LoseBossLevel);
        return level;
    }

    private static Transform Slot(GameObject parent, string name, Vector3 position)
    {
        var slot = new GameObject(name).transform;
        slot.SetParent(parent.transform, false);
        slot.localPosition = position;
        return slot;
    }

    /// <summary>
    /// Sets a serialized field as the scene file would (base classes' fields included); a field the
    /// component does not have is left out.
    /// </summary>
    private static void SetField(object target, string name, object value)
    {
        FieldInfo field = FindField(target.GetType(), name);
        if (field != null)
        {
            field.SetValue(target, value);
        }
    }

    /// <summary>
    /// The field of that name on the type or a base class (private ones included), or null.
    /// </summary>
    internal static FieldInfo FindField(System.Type type, string name)
    {
        FieldInfo field = null;
        for (; field == null && type != null; type = type.BaseType)
        {
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }
        return field;
    }
}
