/*
 * Runs the Menu, Game and spectrum scenes frame by frame through Host.Register and
 * Application.Frame, each fed a generated mono WAV file as the microphone, and checks texts,
 * positions, game states and the loaded level. Engine state is static and shared, so every test
 * begins by registering scenes and resetting Time.time, mostly through Load. It relies on xUnit
 * running the tests of one class one after another.
 */
using System;
using System.IO;
using System.Linq;
using NWaves.Audio;
using NWaves.Signals;
using NWaves.Signals.Builders;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests
{
    // A mono WAV file of tones in turn, each (hertz, seconds); 0 Hz is silence.
    static string Voice(float volume, params (float hertz, float seconds)[] tones)
    {
        // Starts from an empty 44100 Hz signal that each tone is appended to; volume scales a
        // tone's sine amplitude.
        DiscreteSignal voice = new(44100, 0);
        foreach ((float hertz, float seconds) in tones)
        {
            int length = (int)(seconds * 44100);
            voice = voice.Concatenate(hertz > 0 ? new SineBuilder().SetParameter("freq", hertz).OfLength(length).SampledAt(44100).Build() * volume : new DiscreteSignal(44100, length));
        }
        string path = Path.GetTempFileName();
        using FileStream file = File.Create(path);
        new WaveFile(voice).SaveTo(file);
        return path;
    }

    static GameObject Load(string scene, float volume, params (float hertz, float seconds)[] tones)
    {
        // With no tones the path is null, so there is no device. Time.time is reset first because
        // Microphone.Start skips the file's samples up to the current time; Step(0) runs the frame
        // that builds the scene, and quit is cleared after it so one left by an earlier test does
        // not show.
        Host.Register(tones.Length > 0 ? Voice(volume, tones) : null);
        Time.time = 0;
        Application.LoadLevel(scene);
        Step(0);
        Application.quit = false;
        return GameObject.Find("Player");
    }

    static void Step(float seconds)
    {
        // The do-while runs at least one frame, so Step(0) advances exactly one frame of 1/60 s.
        float end = Time.time + seconds;
        do
        {
            Application.Frame();
        }
        while (Time.time < end);
    }

    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static void Raise(GameObject group, float y) => group.transform.position = new Vector3(group.transform.position.x, y);

    /// <summary>
    /// Only copies of the obstacle prefab are named Obstacle(Clone); their pipes, also tagged
    /// Obstacle, are named Pipe and left out.
    /// </summary>
    static GameObject[] Groups() => GameObject.FindGameObjectsWithTag("Obstacle").Where(g => g.name == "Obstacle(Clone)").ToArray();

    [Fact]
    public void SingingHighInTheMenuLoadsTheGame()
    {
        Load("Menu", 1, (600, 9));
        Step(2);
        Assert.EndsWith(" - DETECTED", Find<Text>("Microphone").text);
        Assert.InRange(Find<Text>("Play").color.g, 0, 0.9f);
        Step(3);
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void TheMenuQuitsOnALowVoiceOrEscapeAndWaitsWithoutAMicrophone()
    {
        Load("Menu", 1, (150, 9));
        Step(2);
        Assert.False(Application.quit);
        Step(3);
        Assert.True(Application.quit);

        Load("Menu", 1);
        Step(5);
        Assert.Equal("No Microphone Detected!", Find<Text>("Microphone").text);
        Assert.False(Application.quit);
        Input.escapePressed = true;
        Step(0);
        Assert.True(Application.quit);
    }

    [Fact]
    public void TheMicrophoneInputFindsTheLoudestBinAboveTheVolumeThreshold()
    {
        Load("Menu", 0.04f, (600, 1), (0, 1));
        MicrophoneInput input = Find<MicrophoneInput>("MicrophoneInput");
        Step(0.5f);
        Assert.Equal(55, input.GetFrequencyPercentage());
        Assert.False(input.IsBelowVolumeThreshold());
        Step(1);
        Assert.True(input.IsBelowVolumeThreshold());

        Load("Menu", 0.02f, (600, 1));
        Step(0.5f);
        Assert.True(Find<MicrophoneInput>("MicrophoneInput").IsBelowVolumeThreshold());
    }

    [Fact]
    public void ThePitchSetsTheHeightClampedAndHeldWhileSilent()
    {
        // 440 Hz from 0 to 8 s, 1000 Hz from 8 to 16 s, then silence to 20 s; the checks fall at
        // about 7, 17 and 19 s.
        GameObject player = Load("Game", 1, (440, 8), (1000, 8), (0, 4));
        Find<ObstacleGenerator>("ObstacleGenerator").Active = false;
        Step(7);
        Assert.Equal(1.2f, player.transform.position.y, 1);
        Step(10);
        float held = player.transform.position.y;
        Assert.Equal(5, held, 1);
        Step(2);
        Assert.Equal(held, player.transform.position.y);
    }

    [Fact]
    public void TheBirdFliesRightAndTheCameraLeadsIt()
    {
        GameObject player = Load("Game", 1, (440, 3));
        Step(2);
        // x must lie within 0.1 below three times the elapsed time, and the camera exactly 5 units
        // ahead of it.
        Assert.InRange(player.transform.position.x, 3 * Time.time - 0.1f, 3 * Time.time);
        Assert.Equal(player.transform.position.x + 5, Camera.main.transform.position.x);
    }

    [Fact]
    public void ObstaclesSpawnAheadAndTheDestroyerRemovesThem()
    {
        GameObject player = Load("Game", 1, (440, 12));
        Step(1.1f);
        Find<ObstacleGenerator>("ObstacleGenerator").Stop();
        GameObject group = Groups().Single();
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Obstacle").Length);
        Assert.InRange(group.transform.position.x - player.transform.position.x, 19.5f, 20);
        Assert.InRange(group.transform.position.y, -4, 4);
        // Raising the group to y 20 keeps its pipes away from the player, so only the destroyer
        // can remove it.
        Raise(group, 20);
        Step(9);
        Assert.False(group);
        Assert.Equal(GameState.PLAY, Find<GameManager>("GameManager").State);
    }

    [Fact]
    public void AGapScoresAndAnObstacleEndsTheRunThenEscapeReloads()
    {
        GameObject player = Load("Game", 1, (440, 12));
        GameManager rules = Find<GameManager>("GameManager");
        Step(4.1f);
        GameObject[] groups = Groups();
        // groups[0] gets its gap at 1.2, the height the 440 Hz tone gives; groups[1] at 1.2 + 6.5
        // puts its lower pipe at 7.7 - 6.5 = 1.2, in the bird's path.
        Raise(groups[0], 1.2f);
        Raise(groups[1], 1.2f + 6.5f);
        Step(4.4f);
        Assert.Equal("1", Find<Text>("Score").text);
        Assert.Equal(30, rules.upperBeak.transform.rotation.eulerAngles.z);
        Assert.Equal(GameState.PLAY, rules.State);
        Step(3);
        Assert.Equal(GameState.LEVELEND, rules.State);
        Input.escapePressed = true;
        Step(0);
        Assert.False(rules.gameObject);
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void SilenceAfterTheGraceEndsTheRunThenTheVoiceReplaysAndTheLevelReloads()
    {
        // 440 Hz for 2 s, then silence; the run is still on at about 8.5 s and over by 9.2 s.
        GameObject player = Load("Game", 1, (440, 2), (0, 20));
        Find<ObstacleGenerator>("ObstacleGenerator").Active = false;
        GameManager rules = Find<GameManager>("GameManager");
        Step(8.5f);
        Assert.Equal(GameState.PLAY, rules.State);
        Assert.InRange(player.GetComponent<Renderer>().material.color.g, 0, 0.5f);
        Step(0.7f);
        Assert.Equal(GameState.LEVELEND, rules.State);
        Assert.True(GameObject.Find("CubeBloom(Clone)"));
        Step(2.5f);
        MicrophoneInput input = Find<MicrophoneInput>("MicrophoneInput");
        Assert.False(input.IsBelowVolumeThreshold());
        Assert.Equal(input.replayMixer, input.GetComponent<AudioSource>().outputAudioMixerGroup);
        Assert.Equal(player.transform.position.x - 7, Camera.main.transform.position.x);
        Step(0.5f);
        Assert.Null(GameObject.Find("CubeBloom(Clone)"));
        Step(7.5f);
        Assert.False(rules.gameObject);
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void EscapeDuringTheRunGoesToTheMenu()
    {
        Load("Game", 1, (440, 2));
        Input.escapePressed = true;
        Step(0);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void SurvivingTheTargetTimeWinsOnceTheLastObstacleIsGoneUnlessOneIsHit()
    {
        // miss 0 keeps every gap at the player's height; 6.5 from 62.9 s on puts each lower pipe
        // there instead, so that run hits one and gets no fireworks.
        foreach (float miss in new[] { 0, 6.5f })
        {
            GameObject player = Load("Game", 1, (440, 80));
            GameManager rules = Find<GameManager>("GameManager");
            while (Time.time < 63)
            {
                foreach (GameObject group in Groups())
                {
                    Raise(group, player.transform.position.y + (Time.time < 62.9f ? 0 : miss));
                }
                Step(0);
            }
            Assert.Equal(GameState.PLAY, rules.State);
            Assert.NotEmpty(Groups());
            Step(10);
            Assert.Equal(GameState.LEVELEND, rules.State);
            // The found object converts to bool through Object's implicit operator, false when
            // Find gives null.
            Assert.Equal(miss == 0, GameObject.Find("Fireworks(Clone)"));
        }
    }

    [Fact]
    public void TheSpectrumViewerSwitchesItsClipEveryTimestep()
    {
        Host.Register("--spectrum", Voice(1, (440, 6)), Voice(1, (1760, 6)));
        Time.time = 0;
        TextWriter console = Console.Out;
        StringWriter log = new();
        Console.SetOut(log);
        // The steps end at about 4.9, 9.9 and 14.9 s; [^2] picks the last written line because the
        // log ends in a newline. 1760 Hz is 4 × 440 Hz, so its bin, 20, is four times the 440 Hz
        // bin, 5.
        string[] bins = new[] { 4.9f, 5, 5 }.Select(seconds =>
        {
            Step(seconds);
            return log.ToString().Split('\n')[^2];
        }).ToArray();
        Console.SetOut(console);
        Assert.Equal(new[] { "5", "20", "5" }, bins);
    }
}
