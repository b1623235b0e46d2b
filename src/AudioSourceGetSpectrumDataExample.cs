/*
 * Each frame it reads the listener's 256-bin spectrum, keeps the index of the loudest bin and logs
 * it, and draws the spectrum as four debug lines on linear and logarithmic axes. Separately, a
 * repeating invoke set up in Start steps through the clip array every timestep seconds and wraps
 * back to the first clip.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioSourceGetSpectrumDataExample : MonoBehaviour
{
    public AudioClip[] clips;
    AudioSource source;
    int currentClip = 0;
    public float timestep = 5f;

    // Use this for initialization
    void Start()
    {
        source = GetComponent<AudioSource>();
        source.Play();
        // The first switch comes timestep seconds after start and repeats at that period; with the
        // default 5, at 5, 10, 15 seconds and so on.
        InvokeRepeating("SwitchAudio", timestep, timestep);
    }

    // Update is called once per frame
    void Update()
    {
        float[] spectrum = new float[256];
        float maxVolume = 0;
        float freq = 0;
        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);

        // The first and last bins are never taken as the peak, since each drawn segment reads the
        // neighbour at i-1 or i+1.
        for (int i = 1; i < spectrum.Length - 1; ++i)
        {
            if (spectrum[i] > maxVolume)
            {
                maxVolume = spectrum[i];
                freq = i;
            }
            Debug.DrawLine(new Vector3(i - 1, spectrum[i] + 10, 0), new Vector3(i, spectrum[i + 1] + 10, 0), Color.red);
            Debug.DrawLine(new Vector3(i - 1, Mathf.Log(spectrum[i - 1]) + 10, 2), new Vector3(i, Mathf.Log(spectrum[i]) + 10, 2), Color.cyan);
            Debug.DrawLine(new Vector3(Mathf.Log(i - 1), spectrum[i - 1] - 10, 1), new Vector3(Mathf.Log(i), spectrum[i] - 10, 1), Color.green);
            Debug.DrawLine(new Vector3(Mathf.Log(i - 1), Mathf.Log(spectrum[i - 1]), 3), new Vector3(Mathf.Log(i), Mathf.Log(spectrum[i]), 3), Color.blue);
        }
        Debug.Log(freq);
    }

    void SwitchAudio()
    {
        currentClip++;
        // With three clips the order after the starting clip runs 1, 2, 0, 1.
        if (currentClip >= clips.Length)
        {
            currentClip = 0;
        }
        source.clip = clips[currentClip];
        source.Play();
    }
}
