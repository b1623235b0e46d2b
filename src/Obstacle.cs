using UnityEngine;

/// <summary>
/// Other scripts find obstacles by the "Obstacle" tag, not by this component.
/// </summary>
public class Obstacle : MonoBehaviour
{
    float speed = 3f;
    float destroyPosition = -2f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        
    }
}
