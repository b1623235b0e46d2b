/*
 * Spawns obstacles at random heights a fixed distance ahead of the player, rescheduling itself by
 * Invoke with an interval that shrinks toward one second. Clearing Active destroys every obstacle
 * present and ends the spawn chain at its next call, while Stop cancels the pending spawn and
 * leaves existing obstacles.
 */
using UnityEngine;

public class ObstacleGenerator : MonoBehaviour
{

    public GameObject obstacle;
    public GameObject player;
    bool active = true;
    float maxHeight = 4f;
    float spawnInterval = 3f;
    float minSpawnInterval = 1f;
    float minSpawnIntervalTime = 50f;
    float spawnPosition = 20f;
    
    public bool Active
    {
        get { return active; }
        set
        {
            if (active != value)
            {
                active = value;
                if (!active)
                {
                    GameObject[] obstacles = GameObject.FindGameObjectsWithTag("Obstacle");
                    for (int i = 0; i < obstacles.Length; i++)
                    {
                        Destroy(obstacles[i]);
                    }
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        Invoke("SpawnObstacle", 1f);
    }

    // Update is called once per frame
    void Update()
    {
        if (spawnInterval > minSpawnInterval)
        {
            // Closes 1/50 of the remaining gap per second, so from 3 the interval falls to about
            // 1.74 after 50 seconds.
            spawnInterval -= (spawnInterval - minSpawnInterval) * (Time.deltaTime / minSpawnIntervalTime);
        }
    }

    void SpawnObstacle()
    {
        if (Active)
        {
            GameObject ob = Instantiate(obstacle);
            float randomPositionY = Random.Range(-maxHeight, maxHeight);
            ob.transform.position = new Vector3(spawnPosition + player.transform.position.x, randomPositionY, 0);
            // The next spawn uses the interval as it stands now, so spawns come faster as the
            // round goes on.
            Invoke("SpawnObstacle", spawnInterval);
        }
    }

    public void Stop()
    {
        CancelInvoke();
    }
}
