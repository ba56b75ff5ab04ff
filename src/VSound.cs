/*
 * Plays clips loaded from Resources, each on its own GameObject that carries an AudioSource and a
 * VSound component. A static list of VAudioSource entries is shared by all methods. Play reuses an
 * entry with the same clip name or creates one through AddSound, while Stop, Pause and the bulk
 * methods look entries up by clip name. Each VSound mutes its own source from the sound preference
 * and finds its entry by ID.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UniRx;
using UniRx.Triggers;

public class VSound : MonoBehaviour
{
    public static string RESOURCES_SOUND_PATH = "sound";
    public static string TAP_CLIP_NAME = "click";

    static List<VAudioSource> clips = new List<VAudioSource>();

    public int ID;

    public class VAudioSource
    {
        public int id;
        public string clipName;
        public AudioClip clip;
        public AudioSource source;
        public bool destroy;

        public VAudioSource(string clipName, AudioClip clip, AudioSource source, bool destroy, int id)
        {
            this.clipName = clipName;
            this.clip = clip;
            this.source = source;
            this.destroy = destroy;
            this.id = id;
        }
    }

    public static void Click()
    {
        // The tap sound is not marked for DestroyAllSounds and is skipped by StopAllSounds, so its
        // source survives and is reused.
        Play(TAP_CLIP_NAME, false, true, false);
    }

    static VAudioSource AddSound(string clipName, bool destroy)
    {
        AudioClip audioClip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + '/' + clipName);
        GameObject _gameObject = new GameObject();
        AudioSource newSource = _gameObject.AddComponent<AudioSource>();
        VSound ss = _gameObject.AddComponent<VSound>();

        newSource.clip = audioClip;
        newSource.playOnAwake = false;
        _gameObject.name = audioClip.name;
        // Assigns the lowest unused ID from 1 up to the list size, or else keeps 0: the first
        // sound gets 0, the second 1, the third 2, and a freed ID is reused.
        for (int i = 1; i <= clips.Count; i++)
        {
            if (!clips.Any(x => x.id == i))
            {
                ss.ID = i;
                break;
            }
        }

        VAudioSource vSource = new VAudioSource(clipName, audioClip, newSource, destroy, ss.ID);

        clips.Add(vSource);

        return vSource;
    }

    private void Start()
    {
        // The subscription fires at once with the current setting and is disposed together with
        // this component.
        VPreferences.soundEnabled.Subscribe(b => clips.FirstOrDefault(x => x.id == this.ID).source.mute = !b)
            .AddTo(this);
    }

    public static void Play(string clipName, bool isLoop = false,bool isUnique = true, bool destroy = true)
    {
        // An idle entry with this name is restarted. With isUnique any entry with the name
        // matches, so the first one is restarted even while playing, and no second source is
        // added. isLoop applies only to a new source.
        VAudioSource vSound = clips.FirstOrDefault(x => x.clipName == clipName && (!x.source.isPlaying || isUnique));

        if (vSound != null)
        {
            vSound.source.Play();
        }
        else
        {
            VAudioSource newSound = AddSound(clipName, destroy);

            newSound.source.loop = isLoop;
            newSound.source.Play();
        }
    }

    public static bool IsPlaying(string clipName)
    {
        return clips.Any(x => x.clipName == clipName && x.source.isPlaying);
    }

    public static void Stop(string clipName, bool isAll = true)
    {
        if (isAll)
        {
            List<VAudioSource> list = clips.FindAll(x => x.clipName == clipName);

            foreach (var item in list)
            {
                item.source.Stop();
            }
        }
        else
        {
            VAudioSource vSound = clips.FirstOrDefault(x => x.clipName == clipName);

            if (vSound != null)
            {
                vSound.source.Stop();
            }
        }
    }

    public static void Pause(string clipName, bool isAll = true)
    {
        if (isAll)
        {
            List<VAudioSource> list = clips.FindAll(x => x.clipName == clipName);

            foreach (var item in list)
            {
                item.source.Pause();
            }
        }
        else
        {
            VAudioSource vSound = clips.FirstOrDefault(x => x.clipName == clipName);

            if (vSound != null)
            {
                vSound.source.Pause();
            }
        }
    }

    public static void StopAllSounds()
    {
        foreach (VAudioSource vSound in clips)
        {
            if (vSound.clipName != TAP_CLIP_NAME)
            {
                if (vSound != null && vSound.source != null)
                    vSound.source.Stop();
            }
        }
    }

    public static void DestroyAllSounds()
    {
        // Only entries created with destroy set are removed; destroying the GameObject also
        // removes its VSound and its mute subscription.
        List<VAudioSource> list = clips.FindAll(x => x.destroy);

        for (int i = 0; i < list.Count; i++)
        {
            clips.Remove(list[i]);
            if (list[i] != null && list[i].source != null)
                Destroy(list[i].source.gameObject);
        }
    }
}
