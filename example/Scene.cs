// The host's part, as Unity's scene file would hold it: the game's scene made in code, with every
// field that src/ reads set as the Inspector would set it.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Set in Build before any Suspect is made, because each suspect's look targets read it; a
    /// Suspect built earlier would store null.
    /// </summary>
    static Transform cameraTransform;

    /// <summary>
    /// Engine.LoadScene holds back every Awake until Build returns, so all the reflection writes
    /// below land before any component wakes.
    /// </summary>
    public static void Load() => Engine.LoadScene(Build);

    static void Build()
    {
        var cameraObject = Make("Main Camera", null, new Vector3(0, 1.6f, -6));
        cameraTransform = cameraObject.transform;
        var camera = cameraObject.AddComponent<Camera>();
        // The start pose is copied from the transform just placed, (0, 1.6, -6) with no rotation,
        // so it matches where the camera begins.
        Set(cameraObject.AddComponent<CameraController>(),
            "moveCurve", AnimationCurve.Linear(0, 0, 1, 1),
            "startPosition", cameraTransform.position,
            "startRotation", cameraTransform.rotation,
            "lookOffset", cameraObject.AddComponent<CameraLookOffset>());

        var flashObject = Make("Screen Flash");
        // Each Set returns its component so it can be handed on: flash goes to the Revolver,
        // muzzleEffect to KillModeManager, aim to MenuRevolver.
        var flash = Set(flashObject.AddComponent<ScreenFlash>(), "image", flashObject.AddComponent<Image>());
        var fadeObject = Make("Screen Fade");
        Set(fadeObject.AddComponent<ScreenFade>(), "fadeImage", fadeObject.AddComponent<Image>());
        var resultObject = Make("Result Text");
        Set(resultObject.AddComponent<ResultTextUI>(), "text", resultObject.AddComponent<TextMeshProUGUI>());

        // Revolver and its point are children of the camera, so their local offsets follow the
        // camera as it moves.
        var revolver = Make("Revolver", cameraTransform, new Vector3(0, -0.1f, 1.5f), Quaternion.Euler(0, 90, 0));
        var point = Make("Revolver Point", cameraTransform, new Vector3(0.4f, -0.35f, 0.9f), Quaternion.Euler(0, -10, 0));
        Make("Cylinder", revolver.transform).AddComponent<Gun_rotation>();
        var muzzle = Make("Muzzle", revolver.transform, new Vector3(0, 0, 0.3f));
        var muzzleEffect = Set(muzzle.AddComponent<RevolverMuzzleEffect>(),
            "muzzleLight", muzzle.AddComponent<Light>(), "muzzleParticles", muzzle.AddComponent<ParticleSystem>());
        // Engine.Frame sends OnMouseDown only to an object with an enabled Collider, so this lets
        // "click Revolver" reach its scripts; each suspect's body gets one for the same reason.
        revolver.AddComponent<Collider>();
        var aim = Set(revolver.AddComponent<RevolverLookAtCursor>(), "cam", camera);
        Set(revolver.AddComponent<MenuRevolver>(), "playerRevolverPoint", point.transform, "lookAtScript", aim);
        Set(revolver.AddComponent<Revolver>(), "cameraTransform", cameraTransform, "screenFlash", flash,
            "audioSource", revolver.AddComponent<AudioSource>(), "fireClip", new AudioClip());
        Set(revolver.AddComponent<RevolverPositioner>(), "idleLocal", point.transform);

        var level1 = Make("Level 1");
        var level2 = Make("Level 2");
        var managers = Make("Managers");
        managers.AddComponent<InteractionManager>();
        Set(managers.AddComponent<KillModeManager>(), "muzzleEffect", muzzleEffect);
        // Each level has one root, two suspects, a paper and a closing text; here exactly one
        // suspect per level is flagged as the real killer (1A and 2B).
        Set(managers.AddComponent<LevelManager>(), "levels", new[]
        {
            new LevelData
            {
                levelRoot = level1,
                suspects = new[]
                {
                    Suspect("1A", level1, -1.5f, true, "The Butler", "I was polishing the silver all evening.", "The study? I never go in there."),
                    Suspect("1B", level1, 1.5f, false, "The Gardener", "I was in the greenhouse until ten.", "Ask the cook, she saw me leave."),
                },
                newspaper = Newspaper(1, "MURDER AT ASH MANOR\nLord Ash was found dead in his study. Only the butler and the gardener were in the house."),
                winText = "The butler did it. On to the next case.",
            },
            new LevelData
            {
                levelRoot = level2,
                suspects = new[]
                {
                    Suspect("2A", level2, -1.5f, false, "The Cook", "I served the soup at eight.", "I tasted it myself, it was fine."),
                    Suspect("2B", level2, 1.5f, true, "The Conductor", "I punched every ticket on this train.", "Poison? I would not know where to buy it."),
                },
                newspaper = Newspaper(2, "POISON ON THE NIGHT EXPRESS\nA banker died at dinner in the dining car. The cook and the conductor were questioned."),
                winText = "The conductor confessed. Every case is closed.",
            },
        });

        // The second dropdown's value is set to -1 through the same reflection, before its Awake.
        var sample = Make("Dropdown Sample");
        Set(sample.AddComponent<DropdownSample>(),
            "text", Make("Dropdown Result", sample.transform).AddComponent<TextMeshProUGUI>(),
            "dropdownWithoutPlaceholder", Make("Dropdown", sample.transform).AddComponent<TMP_Dropdown>(),
            "dropdownWithPlaceholder", Set(Make("Dropdown With Placeholder", sample.transform).AddComponent<TMP_Dropdown>(), "value", -1));
    }

    /// <summary>
    /// Builds one suspect under its level: the body at (x, 0, 4) in the level's space, a panel
    /// above it with name and dialogue texts, and two camera points; the id keeps every object name
    /// unique, so "click Suspect 1A" picks one body.
    /// </summary>
    static Suspect Suspect(string id, GameObject level, float x, bool isRealKiller, string suspectName, params string[] lines)
    {
        var body = Make("Suspect " + id, level.transform, new Vector3(x, 0, 4));
        var panel = Make("Panel " + id, body.transform, new Vector3(0.8f, 2, 0));
        var worldUI = Set(panel.AddComponent<SuspectWorldUI>(),
            "nameText", Make("Name " + id, panel.transform).AddComponent<TextMeshProUGUI>(),
            "dialogueText", Make("Dialogue " + id, panel.transform).AddComponent<TextMeshProUGUI>(),
            "suspectName", suspectName, "lines", lines);
        // The Rigidbody starts non-kinematic with gravity on, so Engine.Frame moves the body every
        // frame unless a script changes that.
        body.AddComponent<Collider>();
        body.AddComponent<Rigidbody>();
        var animator = body.AddComponent<Animator>();
        Set(body.AddComponent<SuspectHeadIK>(), "lookTarget", cameraTransform);
        Set(body.AddComponent<SuspectHeadLookAtTarget>(),
            "head", Make("Head " + id, body.transform, new Vector3(0, 1.7f, 0)).transform, "playerCamera", cameraTransform);
        // cameraPoint sits 2 units from the body toward the camera's side at height 1.6, tilted 10
        // degrees; killCameraPoint sits 3.5 units out with no tilt.
        return Set(body.AddComponent<Suspect>(),
            "cameraPoint", Make("Camera Point " + id, body.transform, new Vector3(0, 1.6f, -2), Quaternion.Euler(10, 0, 0)).transform,
            "killCameraPoint", Make("Kill Point " + id, body.transform, new Vector3(0, 1.6f, -3.5f)).transform,
            "worldUI", worldUI, "animator", animator, "isRealKiller", isRealKiller);
    }

    // Level 1's paper is active at load; later ones wait for LevelIntro to activate them.
    static NewspaperUI Newspaper(int level, string detailsText)
    {
        var paper = Make("Newspaper " + level);
        // Adding a RectTransform replaces the Transform that Make set up, so the pose starts over
        // from defaults before anchoredPosition (0, 100) sets localPosition (0, 100, 0).
        paper.AddComponent<RectTransform>().anchoredPosition = new Vector2(0, 100);
        paper.AddComponent<CanvasGroup>();
        var ui = Set(paper.AddComponent<NewspaperUI>(), "newspaperText", paper.AddComponent<TextMeshProUGUI>(), "detailsText", detailsText);
        // An inactive paper is skipped when LoadScene wakes objects, so its Awake waits until
        // something activates it.
        paper.SetActive(level == 1);
        return ui;
    }

    /// <summary>
    /// Parenting without keeping world position means localPosition and localRotation are taken as
    /// given relative to the parent; a null rotation means identity.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default, Quaternion? localRotation = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        go.transform.localRotation = localRotation ?? Quaternion.identity;
        return go;
    }

    /// <summary>
    /// Takes name/value pairs and writes each to an instance field of T, public or private (a
    /// private one only if T itself declares it); Set(flash, "image", img) fills ScreenFlash.image.
    /// An unknown name makes GetField return null and the call throw, and an odd count throws
    /// IndexOutOfRangeException.
    /// </summary>
    static T Set<T>(T component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(component, fields[i + 1]);
        return component;
    }
}
