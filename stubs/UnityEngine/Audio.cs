// Stand-in for Unity's audio, with no speakers, and a microphone fed from a mono WAV file. NWaves reads it and does the FFT.
using System;
using System.IO;
using System.Linq;
using NWaves.Audio;
using NWaves.Transforms;
using UnityEngine.Audio;

namespace UnityEngine;

public enum FFTWindow
{
    Rectangular,
    BlackmanHarris
}

public class AudioClip : Object
{
    public float[] data = new float[0];
    public int frequency;

    // Reads the first channel of a WAV file.
    public static AudioClip Load(string path)
    {
        using FileStream stream = File.OpenRead(path);
        WaveFile wave = new(stream);
        return new AudioClip { name = path, data = wave.Signals[0].Samples, frequency = wave.WaveFmt.SamplingRate };
    }
}

public class AudioSource : Component
{
    public AudioClip clip;
    public bool loop;
    public AudioMixerGroup outputAudioMixerGroup;
    bool playing;
    float startTime;

    public void Play()
    {
        playing = true;
        startTime = Time.time;
    }

    public void Stop() => playing = false;

    /// <summary>
    /// Empty here, so nothing is played; Unity plays the clip once on this source.
    /// </summary>
    public void PlayOneShot(AudioClip clip)
    {
    }

    /// <summary>
    /// The channel argument is ignored here; Unity reads the spectrum of the given channel.
    /// </summary>
    public void GetSpectrumData(float[] samples, int channel, FFTWindow window) => AudioListener.Spectrum(Block(samples.Length * 2), samples, window);

    // The n clip samples that end at the play position.
    internal float[] Block(int n)
    {
        float[] block = new float[n];
        if (!playing || clip == null)
        {
            return block;
        }
        int length = clip.data.Length;
        int end = (int)((Time.time - startTime) * clip.frequency);
        for (int k = 0; k < n; k++)
        {
            int i = end - n + k;
            if (loop)
            {
                i = (i % length + length) % length;
            }
            if (i >= 0 && i < length)
            {
                block[k] = clip.data[i];
            }
        }
        return block;
    }
}

public static class AudioListener
{
    public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
    {
        float[] sum = new float[samples.Length * 2];
        foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
        {
            float[] block = source.Block(sum.Length);
            for (int k = 0; k < sum.Length; k++)
            {
                sum[k] += block[k];
            }
        }
        Spectrum(sum, samples, window);
    }

    // Fills samples with the magnitudes of the FFT of block, windowed, each divided by the FFT size.
    internal static void Spectrum(float[] block, float[] samples, FFTWindow window)
    {
        int size = block.Length;
        if (window == FFTWindow.BlackmanHarris)
        {
            for (int n = 0; n < size; n++)
            {
                double x = 2 * Math.PI * n / (size - 1);
                block[n] *= (float)(0.35875 - 0.48829 * Math.Cos(x) + 0.14128 * Math.Cos(2 * x) - 0.01168 * Math.Cos(3 * x));
            }
        }
        float[] magnitudes = new float[size / 2 + 1];
        new RealFft(size).MagnitudeSpectrum(block, magnitudes);
        for (int i = 0; i < samples.Length; i++)
        {
            samples[i] = magnitudes[i] / size;
        }
    }
}

public static class Microphone
{
    // The mono WAV file that the device hears, from Time.time 0 on; none: no device.
    public static string file;
    static AudioClip recording;
    static float startTime;

    public static string[] devices => file == null ? new string[0] : new[] { file };

    /// <summary>
    /// Unlike Unity, which records at the requested frequency as time passes, this ignores the
    /// device name and frequency and copies the file's samples from the current time up front, at
    /// the file's own rate.
    /// </summary>
    public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
    {
        AudioClip heard = file == null ? new AudioClip { frequency = frequency } : AudioClip.Load(file);
        recording = new AudioClip { name = "Microphone", frequency = heard.frequency, data = new float[lengthSec * heard.frequency] };
        heard.data.Skip((int)(Time.time * heard.frequency)).Take(recording.data.Length).ToArray().CopyTo(recording.data, 0);
        startTime = Time.time;
        return recording;
    }

    public static int GetPosition(string deviceName) => recording == null ? 0 : Math.Max(1, (int)((Time.time - startTime) * recording.frequency));

    public static void End(string deviceName) => recording = null;
}
