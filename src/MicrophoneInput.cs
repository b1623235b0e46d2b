/*
 * Records the default microphone into a looping 100-second clip played through an AudioSource,
 * then each frame finds the loudest spectrum bin among bins 1 to 199. When that peak reaches the
 * threshold it stores the bin's position in that range as a percentage; otherwise it flags the
 * input as quiet and keeps the last percentage. ReplayMicrophoneInput restarts the same clip
 * through the replay mixer group, and End stops recording.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MicrophoneInput : MonoBehaviour
{
    AudioSource audioSource;
    AudioClip micRecording;
    string clipName = string.Empty;
    float[] spectrum = new float[4096];
    int frequencyPercentage;
    float maxVolumeThreshold = 0.005f;
    bool belowVolumeThreshold = false;
    public AudioMixerGroup replayMixer;

    public float maxVolume;
    float frequency;

    // Use this for initialization
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.outputAudioMixerGroup = null;
        // Null selects the default device; the clip records at 44100 Hz and wraps after 100
        // seconds.
        micRecording = Microphone.Start(null, true, 100, 44100);

        if (audioSource.clip == null)
        {
            audioSource.clip = micRecording;
        }
        audioSource.loop = true;
        // When any device exists, waits until the recording position moves past zero before
        // starting playback.
        while (Microphone.devices.Length > 0 && Microphone.GetPosition(null) <= 0) { }
        audioSource.Play();
        clipName = audioSource.clip.name;
    }

    void Update()
    {
        maxVolume = 0;
        frequency = 0;
        int start = 1;
        int stop = 200;
        audioSource.GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris);
        for (int i = start; i < stop; ++i)
        {
            if (spectrum[i] > maxVolume)
            {
                maxVolume = spectrum[i];
                frequency = i;
            }
        }

        if (maxVolume < maxVolumeThreshold)
        {
            belowVolumeThreshold = true;
        }
        else
        {
            // Bin 1 maps to 0 and bin 199 to about 99; bin 100 gives round(49.75), which is 50.
            frequencyPercentage = Mathf.RoundToInt((frequency - start) * (100f / (stop - start)));
            belowVolumeThreshold = false;
        }

        // If the source's clip has been replaced since Awake, playback is restarted.
        if (audioSource.clip.name != clipName)
        {
            audioSource.Stop();
            audioSource.Play();
        }

    }

    public int GetFrequencyPercentage()
    {
        return frequencyPercentage;
    }

    public bool IsBelowVolumeThreshold()
    {
        return belowVolumeThreshold;
    }

    public void ReplayMicrophoneInput()
    {
        audioSource.outputAudioMixerGroup = replayMixer;
        audioSource.Stop();
        audioSource.Play();
    }

    public void End()
    {
        Microphone.End(null);
    }
}
