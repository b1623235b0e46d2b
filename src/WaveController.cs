using UnityEngine;

public class WaveController : MonoBehaviour
{
    public GameObject waveObject;
    public GameObject microphoneInput;
    public MicrophoneInput micInputScript;
    public float maxHeight = 5f;
    float interpolationSpeed = 1f;

    // Use this for initialization
    void Start()
    {
        micInputScript = microphoneInput.GetComponent<MicrophoneInput>();
    }

    // Update is called once per frame
    void Update()
    {
        float modifieHeight;
        if (micInputScript.IsBelowVolumeThreshold())
        {
            modifieHeight = waveObject.transform.position.y;
        }
        else
        {
            modifieHeight = (((micInputScript.GetFrequencyPercentage()) / 100.0f) * 20.0f) - 7.0f;
            modifieHeight = Mathf.Clamp(modifieHeight, -maxHeight, maxHeight);
        }

        modifieHeight = Mathf.Lerp(waveObject.transform.position.y, modifieHeight, Time.deltaTime * interpolationSpeed);

        waveObject.transform.position = new Vector3(waveObject.transform.position.x, modifieHeight, 0f);
    }
}
