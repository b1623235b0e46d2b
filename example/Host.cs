// The start. It builds the scenes in code, as Unity's scene files would, and runs them in real time.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Runs until Application.quit is set; each pass feeds typed keys to Input, advances one frame,
    /// prints a status line when a new whole second begins and sleeps so simulated time keeps pace
    /// with the wall clock.
    /// </summary>
    public static void Main(string[] args)
    {
        Register(args);
        Stopwatch clock = Stopwatch.StartNew();
        while (!Application.quit)
        {
            // Console.KeyAvailable throws when input is redirected, hence the guard; the loop
            // drains every queued key before the frame.
            while (!Console.IsInputRedirected && Console.KeyAvailable)
            {
                Input.escapePressed |= Console.ReadKey(true).Key == ConsoleKey.Escape;
            }
            Application.Frame();
            // True only on the frame that crosses a whole second: at 1/60 s per frame, time 1.0
            // gives 1 against (int)0.983 = 0, while 1.017 gives 1 against 1.
            if ((int)Time.time != (int)(Time.time - Time.deltaTime))
            {
                Console.WriteLine(ScreenLine());
            }
            // Math.Max keeps the argument at 0 when the loop runs behind, since Thread.Sleep waits
            // forever for -1 and throws for lower values.
            Thread.Sleep(Math.Max(0, (int)(Time.time * 1000 - clock.ElapsedMilliseconds)));
        }
    }

    // "--spectrum a.wav b.wav ...": the spectrum viewer; else Menu and Game, the WAV file given as the microphone.
    public static void Register(params string[] args)
    {
        // With no arguments FirstOrDefault gives null, so this branch is skipped and
        // Microphone.file stays null: no device.
        if (args.FirstOrDefault() == "--spectrum")
        {
            // The builder runs only when Application.Frame handles the load, so the WAV files are
            // read then; clips[0] needs at least one file after the flag.
            SceneManager.scenes["Spectrum"] = () =>
            {
                AudioSourceGetSpectrumDataExample viewer = new GameObject("Spectrum").AddComponent<AudioSourceGetSpectrumDataExample>();
                viewer.clips = args.Skip(1).Select(AudioClip.Load).ToArray();
                viewer.GetComponent<AudioSource>().clip = viewer.clips[0];
            };
            Application.LoadLevel("Spectrum");
            return;
        }
        Microphone.file = args.FirstOrDefault();
        SceneManager.scenes["Menu"] = Menu;
        SceneManager.scenes["Game"] = Game;
        Application.LoadLevel("Menu");
    }

    static string ScreenLine()
    {
        GameObject player = GameObject.Find("Player");
        // Null-conditionals print blanks when the level has no Player, Renderer or main camera;
        // each obstacle group counts three, its root and both pipes, since its gap is tagged
        // Score.
        string line = $"{Time.time:0.0}s {Application.loadedLevelName} Player {player?.transform.position} {player?.GetComponent<Renderer>()?.material.color}"
            + $" camera {Camera.main?.transform.position.x:0.00} obstacles {GameObject.FindGameObjectsWithTag("Obstacle").Length}";
        foreach (Text text in GameObject.FindObjectsOfType<Text>())
        {
            line += $" {text.gameObject.name} \"{text.text}\" {text.color}";
        }
        return line;
    }

    static void Menu()
    {
        GameObject player = new("Player");
        MenuController menu = new GameObject("MenuController").AddComponent<MenuController>();
        Voice(player);
        menu.player = player;
        menu.playButton = Label("Play", "PLAY");
        menu.quitButton = Label("Quit", "QUIT");
        menu.text = Label("Microphone", "");
    }

    static void Game()
    {
        // The same Material instance goes to the player's Renderer and to
        // GameManager.silenceMaterial.
        Material silence = new();
        GameObject player = new("Player");
        player.AddComponent<Player>();
        player.AddComponent<TrailRenderer>();
        player.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 1);
        player.AddComponent<Renderer>().material = silence;
        GameObject camera = new("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>().target = player;
        // As a child of the camera, 9 units behind it, the destroyer's 1 by 100 box keeps pace
        // with the camera.
        Part(camera, "ObstacleDestroyer", "Untagged", -9, 0, new Vector3(1, 100, 1)).AddComponent<ObstacleDestroyer>();

        // The 10-high pipes centred at +6.5 and -6.5 end 1.5 from the group's centre, leaving a
        // 3-high opening that the Gap box fills.
        GameObject obstacle = new("Obstacle") { tag = "Obstacle" };
        obstacle.AddComponent<ObstacleGroup>();
        Part(obstacle, "Pipe", "Obstacle", 0, 6.5f, new Vector3(1, 10, 1)).AddComponent<Obstacle>();
        Part(obstacle, "Pipe", "Obstacle", 0, -6.5f, new Vector3(1, 10, 1)).AddComponent<Obstacle>();
        Part(obstacle, "Gap", "Score", 0, 0, new Vector3(0.2f, 3, 1));
        ObstacleGenerator generator = new GameObject("ObstacleGenerator").AddComponent<ObstacleGenerator>();
        // MakePrefab takes the template and its children out of the scene, so only its copies get
        // messages or are found.
        generator.obstacle = obstacle.MakePrefab();
        generator.player = player;

        GameObject microphoneInput = Voice(player);
        microphoneInput.GetComponent<MicrophoneInput>().replayMixer = new AudioMixerGroup();
        Label("Score", "0");
        new GameObject("SilenceBar");
        GameObject cube = new("Cube");
        cube.AddComponent<Renderer>();
        GameObject cubeBloom = new("CubeBloom");
        cubeBloom.AddComponent<CubeBloom>().cube = cube.MakePrefab();

        GameObject manager = new("GameManager");
        manager.AddComponent<AudioSource>();
        GameManager rules = manager.AddComponent<GameManager>();
        rules.microphoneInput = microphoneInput;
        rules.obstacleGenerator = generator.gameObject;
        rules.player = player;
        rules.upperBeak = Part(player, "UpperBeak", "Untagged", 0, 0, null);
        rules.lowerBeak = Part(player, "LowerBeak", "Untagged", 0, 0, null);
        rules.cubeBloom = cubeBloom.MakePrefab();
        rules.fireworks = new GameObject("Fireworks").MakePrefab();
        rules.die = new AudioClip { name = "Die" };
        rules.silenceMaterial = silence;
    }

    // The microphone input with its AudioSource, and a WaveController steering the player with it.
    static GameObject Voice(GameObject player)
    {
        GameObject microphoneInput = new("MicrophoneInput");
        microphoneInput.AddComponent<AudioSource>();
        microphoneInput.AddComponent<MicrophoneInput>();
        WaveController wave = new GameObject("WaveController").AddComponent<WaveController>();
        wave.waveObject = player;
        wave.microphoneInput = microphoneInput;
        return microphoneInput;
    }

    static GameObject Label(string name, string text)
    {
        GameObject label = new(name);
        label.AddComponent<Text>().text = text;
        return label;
    }

    // A child of parent at the offset (x, y), with a box collider of the given size if one is given.
    static GameObject Part(GameObject parent, string name, string tag, float x, float y, Vector3? size)
    {
        GameObject part = new(name) { tag = tag };
        // The parent is set first because the parent setter keeps the world position; the other
        // way round, (x, y) would become the world position instead of an offset.
        part.transform.parent = parent.transform;
        part.transform.localPosition = new Vector3(x, y);
        if (size != null)
        {
            part.AddComponent<Collider>().size = size.Value;
        }
        return part;
    }
}
