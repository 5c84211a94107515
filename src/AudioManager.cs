/*
 * Plays the music and the sound effects from Resources clips on AudioSources of its own object.
 * The music source repeats its clip, and asking again for the music already playing leaves it
 * playing. Each effect path keeps one source, so an effect can be looped, stopped or asked about by
 * its path. The volumes follow the sound switches.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoSingleton<AudioManager>
{
    private AudioSource _bgmSource;
    private string _bgmPath = string.Empty;
    private Dictionary<string, AudioSource> _sfxSources = new Dictionary<string, AudioSource>();

    private float _volumeBGM = 1f;
    private float _volumeSFX = 1f;

    protected override void Initialize()
    {
        _bgmSource = gameObject.AddComponent<AudioSource>();
        _bgmSource.loop = true;
    }

    public void PlayBGM(string path, bool restart = false)
    {
        if (_bgmPath == path && _bgmSource.isPlaying && !restart)
        {
            return;
        }

        _bgmPath = path;
        _bgmSource.clip = MonoSingleton<ResourceManager>.Instance.Load<AudioClip>(path, true);
        _bgmSource.volume = _volumeBGM;
        _bgmSource.Play();
    }

    public void StopBGM()
    {
        _bgmSource.Stop();
    }

    public void PlaySFX(string path, float delay = 0f, float startTime = 0f, bool loop = false)
    {
        AudioSource source;
        if (!_sfxSources.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = MonoSingleton<ResourceManager>.Instance.Load<AudioClip>(path, true);
            _sfxSources.Add(path, source);
        }

        source.loop = loop;
        source.volume = _volumeSFX;
        source.time = startTime;
        source.PlayDelayed(delay);
    }

    public void StopSFX(string path)
    {
        AudioSource source;
        if (_sfxSources.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    public void StopSFXAll()
    {
        foreach (AudioSource source in _sfxSources.Values)
        {
            source.Stop();
        }
    }

    public bool IsPlayingSFX(string path)
    {
        AudioSource source;
        return _sfxSources.TryGetValue(path, out source) && source.isPlaying;
    }

    public void SetVolumeBGM(float volume)
    {
        _volumeBGM = volume;
        _bgmSource.volume = volume;
    }

    public void SetVolumeSFX(float volume)
    {
        _volumeSFX = volume;
        foreach (AudioSource source in _sfxSources.Values)
        {
            source.volume = volume;
        }
    }
}
