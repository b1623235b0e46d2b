// Stand-in for the Unity engine: its player loop, scene loading, time, keyboard, random numbers, maths and log,
// and its renderer, camera and physics: nothing is drawn. A Collider is a box centred on its object.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Application
{
    public static string loadedLevelName;
    public static bool quit;
    static string levelToLoad;

    public static void LoadLevel(string name) => levelToLoad = name;

    public static void Quit() => quit = true;

    // One frame of the player loop.
    public static void Frame()
    {
        Input.NextFrame();
        Time.frameCount++;
        Time.time += Time.deltaTime;
        Send("Start", false);
        Collider.SendTriggers();
        Send("Update", true);
        MonoBehaviour.StepRoutines();
        Send("LateUpdate", true);
        Object.toDestroy.ForEach(g => g.Kill());
        Object.toDestroy.Clear();
        if (levelToLoad != null)
        {
            GameObject.scene.ToList().ForEach(g => g.Kill());
            loadedLevelName = levelToLoad;
            levelToLoad = null;
            SceneManagement.SceneManager.scenes[loadedLevelName]();
            GameObject.Wake(0);
        }
    }

    static void Send(string message, bool started)
    {
        foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>().Where(s => s.started == started))
        {
            script.started = true;
            script.Call(message);
        }
    }
}

public static class Time
{
    public static float time;
    /// <summary>
    /// Fixed at 1/60 s here, where Unity measures each frame's real duration.
    /// </summary>
    public static float deltaTime = 1f / 60;
    public static int frameCount;
}

public enum KeyCode
{
    Escape
}

public static class Input
{
    // Set by the host when Escape is typed; GetKeyDown sees it in the next frame.
    public static bool escapePressed;
    static bool escapeDown;

    /// <summary>
    /// Ignores key and reports only Escape; Unity checks the key given.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => escapeDown;

    internal static void NextFrame()
    {
        escapeDown = escapePressed;
        escapePressed = false;
    }
}

public static class Random
{
    static System.Random random = new System.Random();

    public static float value => (float)random.NextDouble();

    /// <summary>
    /// max is never returned here, since NextDouble stays below 1; Unity's float Range includes
    /// max.
    /// </summary>
    public static float Range(float min, float max) => min + value * (max - min);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

    public static float Log(float f) => (float)Math.Log(f);

    public static int RoundToInt(float f) => (int)Math.Round(f);
}

public static class Screen
{
    public static int width = 1920, height = 1080;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    /// <summary>
    /// Draws nothing; Unity draws the line in the Scene view.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
    }
}

public struct Vector3(float x, float y, float z = 0)
{
    public float x = x, y = y, z = z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    public Vector3 eulerAngles;

    public static Quaternion identity => new Quaternion();

    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
}

public struct Color(float r, float g, float b, float a = 1)
{
    public float r = r, g = g, b = b, a = a;

    public static Color red => new Color(1, 0, 0);
    public static Color cyan => new Color(0, 1, 1);
    public static Color green => new Color(0, 1, 0);
    public static Color blue => new Color(0, 0, 1);

    public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
}

public class Material
{
    public Color color = new(1, 1, 1);
}

public class Renderer : Component
{
    public Material material = new();
}

public class TrailRenderer : Component
{
    public float time;
}

public class Camera : Component
{
    public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera");
}

public class Collider : Component
{
    public Vector3 size = new(1, 1, 1);
    static HashSet<(Collider, Collider)> touching = new();

    /// <summary>
    /// Unlike Unity, every overlapping pair gets OnTriggerEnter with no isTrigger or Rigidbody
    /// needed, boxes ignore scale and rotation, and OnTriggerExit is never sent.
    /// </summary>
    internal static void SendTriggers()
    {
        Collider[] all = FindObjectsOfType<Collider>();
        HashSet<(Collider, Collider)> now = new();
        for (int i = 0; i < all.Length; i++)
        {
            for (int j = i + 1; j < all.Length; j++)
            {
                if (all[i].Overlaps(all[j]) && now.Add((all[i], all[j])) && !touching.Contains((all[i], all[j])))
                {
                    all[i].gameObject.Send("OnTriggerEnter", all[j]);
                    all[j].gameObject.Send("OnTriggerEnter", all[i]);
                }
            }
        }
        touching = now;
    }

    bool Overlaps(Collider other)
    {
        Vector3 a = transform.position;
        Vector3 b = other.transform.position;
        return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y && Math.Abs(a.z - b.z) * 2 < size.z + other.size.z;
    }
}
