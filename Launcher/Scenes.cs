/*
 * Registers the game's five scenes and holds the shared helpers that build their objects: named
 * objects, canvases, texts, images, buttons, sliders and sounds. Each Build method creates the
 * components a scene needs, sets their inspector values and wires buttons and sliders to handlers.
 * The helpers parent new objects under a given transform and return the added component so callers
 * can store it in a field. GameScene.cs adds the Game scene's builders to this class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene out of the game's own classes, as the scene files held them: objects with
/// the names the scripts Find, inspector values, button wiring, prefabs and placeholder art.
/// </summary>
public static partial class Scenes
{
    /// <summary>Build order: the only one in which buildIndex + 1 reaches the right scene.</summary>
    public static void Register()
    {
        // The indices follow this order: Cinematiques 0, Menu 1, Game 2, GameOver 3,
        // EndlessCorridor 4. ConsolePlayer.Start loads 0, so a run opens on the intro. The full
        // name is needed because the game has its own SceneManager class.
        UnityEngine.SceneManagement.SceneManager.AddScene("Cinematiques", BuildCinematiques);
        UnityEngine.SceneManagement.SceneManager.AddScene("Menu", BuildMenu);
        UnityEngine.SceneManagement.SceneManager.AddScene("Game", BuildGame);
        UnityEngine.SceneManagement.SceneManager.AddScene("GameOver", BuildGameOver);
        UnityEngine.SceneManagement.SceneManager.AddScene("EndlessCorridor", BuildEndlessCorridor);
    }

    /// <summary>
    /// Asset files are read from an Assets folder beside the executable.
    /// </summary>
    static string AssetPath(string file) => Path.Combine(AppContext.BaseDirectory, "Assets", file);

    static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale instead of its world
        // ones; with no parent the object stays at the root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Canvas(string name)
    {
        GameObject go = Obj(name);
        go.AddComponent<Canvas>();
        ((RectTransform)go.transform).sizeDelta = new Vector2(1920, 1080);
        return go;
    }

    static TextMeshProUGUI Text(Transform parent, string name, string text)
    {
        var t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Image Img(Transform parent, string name, Sprite sprite = null)
    {
        var image = Obj(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static Button Btn(Transform parent, string name, string label, UnityAction onClick)
    {
        Image image = Img(parent, name);
        var button = image.gameObject.AddComponent<Button>();
        Text(image.transform, "Text", label);
        // A null handler leaves the button without a listener, as the shop articles and PressKey
        // are.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static Slider Slide(Transform parent, string name, UnityAction<float> onChange)
    {
        var slider = Obj(name, parent).AddComponent<Slider>();
        slider.onValueChanged.AddListener(onChange);
        return slider;
    }

    /// <summary>The three option sliders of a Menu, wired to its handlers.</summary>
    static void OptionSliders(Menu menu, Transform parent)
    {
        // MainMenu and PauseMenu both come through here, so each gets sliders with the same three
        // names.
        menu.volumeJeuSlider = Slide(parent, "GameVolumeSlider", menu.VolumeJeuChange);
        menu.volumeMusiqueSlider = Slide(parent, "MusicVolumeSlider", menu.VolumeMusiqueChange);
        menu.speedSlider = Slide(parent, "SpeedSlider", menu.SpeedChange);
    }

    static AudioSource Sound(Transform parent, string name, float duration)
    {
        var source = Obj(name, parent).AddComponent<AudioSource>();
        source.duration = duration;
        return source;
    }

    // ------------------------------------------------------------------ Cinematiques

    static void BuildCinematiques()
    {
        var dialogues = Obj("DialogueManager").AddComponent<DialogueManager>();
        // The whole Dialogues.json text becomes a TextAsset for the DialogueManager.
        dialogues.dialogues = new TextAsset(File.ReadAllText(AssetPath("Dialogues.json")));

        var sound = Obj("SoundManager").AddComponent<SoundManager>();
        sound.m_notes = new List<AudioSource>();
        foreach (string note in new[] { "NoteLeft", "NoteDown", "NoteUp", "NoteRight" })
            sound.m_notes.Add(Sound(sound.transform, note, 0.5f));
        sound.m_musics = new List<AudioSource>();
        // Five music sources, Music0 to Music4, with duration 0, unlike the notes' 0.5.
        for (int i = 0; i < 5; i++) sound.m_musics.Add(Sound(sound.transform, "Music" + i, 0));

        GameObject canvas = Canvas("Cinematique");
        Image fond = Img(canvas.transform, "Fond");
        // The fade: TransitionState 1 plays it, and its state's FonduScript moves the text on.
        fond.gameObject.AddComponent<Animator>().AddClip("Fondu", "TransitionState", 1, 1f, behaviour: ScriptableObject.CreateInstance<FonduScript>());
        // The first picture starts as Intro0, the same sprite as sprites[0] below.
        Image picture = Img(canvas.transform, "Image", new Sprite("Intro0"));
        var scroll = picture.gameObject.AddComponent<ImageCinematique>();
        scroll.positionInitiale = 0;
        scroll.positionFinale = -300;
        scroll.speed = 150;
        scroll.nbeSteps = 2;
        scroll.currentState = 1;
        GameObject box = Img(canvas.transform, "BoiteText").gameObject;

        var intro = canvas.AddComponent<UICinematique>();
        intro.fond = fond;
        intro.image = scroll;
        intro.text = Text(box.transform, "Text", "");
        intro.skipText = Text(canvas.transform, "SkipText", "Press a key again to skip");
        intro.boiteText = box;
        // Text i shows over sprite indexTexts[i]; the last entry is the closing image.
        intro.indexTexts = new List<int> { 0, 0, 1, 1, 2 };
        // indexTexts reaches at most 2, so three sprites suffice. For example, text 3 has
        // indexTexts[3] = 1 and shows over Intro1.
        intro.sprites = new List<Sprite> { new Sprite("Intro0"), new Sprite("Intro1"), new Sprite("Intro2") };
    }

    // ------------------------------------------------------------------ Menu

    static void BuildMenu()
    {
        // This is the game's own SceneManager component, whose Instance the buttons below use.
        Obj("SceneManager").AddComponent<SceneManager>();
        Obj("GameManager").AddComponent<GameManager>();

        GameObject canvas = Canvas("MainMenu");
        var menu = canvas.AddComponent<MainMenu>();
        // The lambdas read SceneManager.Instance when clicked, not while the scene is built.
        Btn(canvas.transform, "ContinueButton", "Continue", () => SceneManager.Instance.PlayLoadGame());
        Btn(canvas.transform, "NewGameButton", "New game", () => SceneManager.Instance.PlayNewGame());
        Btn(canvas.transform, "IntroButton", "Intro", () => SceneManager.Instance.PlayCinematique());
        Btn(canvas.transform, "QuitButton", "Quit", () => SceneManager.Instance.QuitGame());
        OptionSliders(menu, Obj("Options", canvas.transform).transform);

        GameObject controls = Canvas("ControlMenu");
        var controlMenu = controls.AddComponent<ControlMenu>();
        controlMenu.m_opaque = Color.white;
        controlMenu.m_transparent = new Color(1, 1, 1, 0.5f);
        // PressKey stays hidden until one of the control buttons is clicked.
        Button pressKey = Btn(controls.transform, "PressKey", "Press a key", null);
        pressKey.gameObject.SetActive(false);
        controlMenu.m_pressKey = pressKey;
        // The position is the control number passed to ChangeControl: LeftButton is 0 and
        // MenuButton is 7.
        string[] names = { "LeftButton", "RightButton", "UpButton", "DownButton", "SkipButton", "LyreButton", "InteractButton", "MenuButton" };
        controlMenu.m_buttons = new Button[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // A per-iteration copy is needed because the lambdas would otherwise share i, which
            // ends at 8, so every button would call ChangeControl(8).
            int control = i;
            controlMenu.m_buttons[i] = Btn(controls.transform, names[i], "", () =>
            {
                pressKey.gameObject.SetActive(true);
                controlMenu.ChangeControl(control);
            });
        }
    }


    static void BuildGameOver()
    {
        GameObject canvas = Canvas("GameOver");
        var gameOver = canvas.AddComponent<GameOver>();
        // The four texts start empty.
        gameOver.m_floorText = Text(canvas.transform, "FloorText", "").gameObject;
        gameOver.m_goldText = Text(canvas.transform, "GoldText", "").gameObject;
        gameOver.m_enemiesText = Text(canvas.transform, "EnemiesText", "").gameObject;
        gameOver.m_roomText = Text(canvas.transform, "RoomText", "").gameObject;
        Btn(canvas.transform, "BackToMenuButton", "Back to the menu", gameOver.BackToMenuClicked);
    }

    static void BuildEndlessCorridor()
    {
        Obj("EndlessCorridor").AddComponent<EndlessCorridor>();
        // This uses the same tilemap offset and camera position as the Game scene, so the console
        // grid centres the same way.
        Obj("Tilemap").AddComponent<UnityEngine.Tilemaps.Tilemap>().transform.position = new Vector3(-0.8f, -0.8f, 0);
        GameObject eurydice = Obj("Eurydice");
        eurydice.AddComponent<SpriteRenderer>().sprite = new Sprite("E Eurydice");
        // Unlike the player's death clip, Eurydice's has no animation event.
        eurydice.AddComponent<Animator>().AddClip("Death", "IsDead", true, 1f, sprite: new Sprite("% Eurydice, dead"));
        Obj("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 1.6f, -10);
        BlackFade(Canvas("Fade").transform);
    }
}
