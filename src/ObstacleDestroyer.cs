/*
 * Destroys any obstacle-tagged collider entering its trigger, and its parent as well when that
 * parent is also tagged Obstacle.
 */
using UnityEngine;

public class ObstacleDestroyer : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Obstacle")
        {
            if (other.transform.parent.tag == "Obstacle")
            {
                Destroy(other.transform.parent.gameObject);
            }
            Destroy(other.gameObject);
        }
    }
}
