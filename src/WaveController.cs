/*
 * Eases the wave object vertically toward a height derived from the microphone's frequency
 * percentage; quiet input makes the current height the target.
 */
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
        float modifiedHeight;
        if (micInputScript.IsBelowVolumeThreshold())
        {
            modifiedHeight = waveObject.transform.position.y;
        }
        else
        {
            // 0% gives -7 and 100% gives 13; after the clamp to plus or minus 5, percentages 10 to
            // 60 span the full range.
            modifiedHeight = (((micInputScript.GetFrequencyPercentage()) / 100.0f) * 20.0f) - 7.0f;
            modifiedHeight = Mathf.Clamp(modifiedHeight, -maxHeight, maxHeight);
        }

        // At 60 fps the wave covers about 1/60 of the remaining distance each frame.
        modifiedHeight = Mathf.Lerp(waveObject.transform.position.y, modifiedHeight, Time.deltaTime * interpolationSpeed);

        waveObject.transform.position = new Vector3(waveObject.transform.position.x, modifiedHeight, 0f);
    }
}
