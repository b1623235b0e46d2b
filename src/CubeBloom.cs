/*
 * Attaches itself to the object named "Player" and grows a series of randomly coloured cube
 * instances, one per step of stepLength seconds, with at most the current and previous cube alive.
 * After the last step it stops growing, shrinks its own transform until the x scale reaches zero,
 * and then destroys itself. NextStep is the one place that advances step, spawns a cube and resets
 * the step timer.
 */
using UnityEngine;

public class CubeBloom : MonoBehaviour
{

    public GameObject cube;
    GameObject cubeInstance;
    GameObject prevCubeInstance;
    float currentStepTime;
    int step = 0;
    int steps = 8;
    float stepLength = 0.2f;
    bool active = true;
    public Transform target;
    // Use this for initialization
    void Start()
    {
        target = GameObject.Find("Player").transform;
        gameObject.transform.position = target.transform.position;
        gameObject.transform.parent = target;
        NextStep();
    }

    // Update is called once per frame
    void Update()
    {

        // Only NextStep raises step, so with steps at 8 the growth ends on the ninth call.
        if (step > steps && active)
        {
            active = false;
        }
        if (active)
        {
            currentStepTime += Time.deltaTime;
            // Scale ramps from 0 to step*4 within a step; at step 3, halfway through (0.1 of 0.2
            // seconds), x and y are 6.
            cubeInstance.transform.localScale = new Vector3(step * 4 * (currentStepTime / stepLength), step * 4 * (currentStepTime / stepLength), 2.0f + (step * 0.1f));
            if (currentStepTime > stepLength)
            {
                NextStep();
            }
        }
        else
        {
            // Shrinks by one unit of scale per second, so a scale of 1 takes one second to vanish.
            transform.localScale = new Vector3(transform.localScale.x - Time.deltaTime, transform.localScale.y - Time.deltaTime, 2.0f);
            if (transform.localScale.x <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }

    private void NextStep()
    {
        step++;

        if (step <= steps)
        { 
            // From step 3 on, the cube two steps old is destroyed before the previous one is
            // replaced.
            if (step > 1)
            {
                if (step > 2)
                {
                    Destroy(prevCubeInstance);
                }
                prevCubeInstance = cubeInstance;
            }
            cubeInstance = Instantiate(cube, transform.position, Quaternion.identity);
            cubeInstance.transform.parent = transform;

            cubeInstance.GetComponent<Renderer>().material.color = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1.0f);

            currentStepTime = 0f;
        }
    }
}
