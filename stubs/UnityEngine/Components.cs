// Stand-in for Unity's renderer, camera, physics and UI components. Nothing is drawn: they hold what the
// scripts set. A Collider is a box centred on its object that sends OnTriggerEnter when it starts to overlap another.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Material
{
    public Color color = new Color(1, 1, 1);
}

public class Renderer : Component
{
    public Material material = new Material();

    // Each instance gets its own material, as Unity's renderer.material does.
    internal override Component Clone()
    {
        Renderer copy = (Renderer)base.Clone();
        copy.material = new Material { color = material.color };
        return copy;
    }
}

public class TrailRenderer : Component
{
    public float time;
}

public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();
}

public class Collider : Component
{
    public Vector3 size = new Vector3(1, 1, 1);
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    internal static void SendTriggers()
    {
        Collider[] all = FindObjectsOfType<Collider>();
        HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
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
