using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject target;

    private float lead = 5.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Runs in LateUpdate so the target has already moved this frame. Only x follows the
        // target, offset by lead.
        transform.position = new Vector3(target.transform.position.x + lead, transform.position.y, transform.position.z);
    }

    public void SetLead(float input)
    {
        lead = input;
    }
}
