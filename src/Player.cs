/*
 * Moves right at 3 units per second and reports each trigger it enters by raising the static event
 * with the other collider's tag.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public float rotationSpeed = 50;

    public delegate void PlayerCollision(string tag);
    public static event PlayerCollision OnPlayerCollision;

    // Update is called once per frame
    void Update()
    {
        transform.position += new Vector3(3f * Time.deltaTime, 0, 0);
    }

    void OnTriggerEnter(Collider other)
    {
        OnPlayerCollision(other.tag);
    }
}
