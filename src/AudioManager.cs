/*
 * Keeps one sound player that lasts across scenes. The first instance survives scene loads, and
 * any later copy destroys itself. Each configured Sound gets its own AudioSource, routed to a
 * mixer group by its type string. Other scripts then play or stop entries by name.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    [HideInInspector]
    public float mainVolume = 1f;
    [HideInInspector]
    public float musicVolume = 1f;
    [HideInInspector]
    public float weaponsVolume = 1f;
    public AudioMixerGroup mainGroup;
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup weaponsGroup;
    public Sound[] sounds;
    [HideInInspector]
    public Sound[] music;
    [HideInInspector]
    public Sound[] weapons;
    /// <summary>
    /// Set by the first AudioManager to run Awake; later copies leave it pointing at that first
    /// object.
    /// </summary>
    public static AudioManager instance;
    
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        if (instance == null)
            instance = this;
        else
        {
            // The duplicate returns before adding any AudioSource, so no sound is set up twice.
            Destroy(gameObject);
            return;
        }

        //creates seperate arrays for sounds by type
        foreach (Sound sound in sounds)
        {
            // Type strings must match exactly, so "music" in lowercase goes into neither array.
            if (sound.type == "Music")
            {
                System.Array.Resize(ref music, music.Length + 1);
                music[music.Length - 1] = sound;
            }else if (sound.type == "Weapon")
            {
                System.Array.Resize(ref weapons, weapons.Length + 1);
                weapons[weapons.Length - 1] = sound;
            }
        }

        foreach (Sound sound in sounds)
        {
            // Each Sound gets a separate AudioSource on this object, so several can play at once
            // and be stopped one by one.
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.clip = sound.clip;

            // These values are copied once, so later edits to the Sound fields don't reach its
            // source.
            sound.source.volume = sound.volume;
            sound.source.pitch = sound.pitch;
            sound.source.loop = sound.loop;

            //assigns audio mixer
            switch (sound.type)
            {
                case "Master":
                    sound.source.outputAudioMixerGroup = mainGroup;
                    break;

                case "Music":
                    sound.source.outputAudioMixerGroup = musicGroup;
                    break;

                // A sound with any other type keeps the default output and skips these mixer groups.
                case "Weapon":
                    sound.source.outputAudioMixerGroup = weaponsGroup;
                    break;
            }
        }
    }
    public void PlaySound(string name)
    {
        //searches for sound by name and plays if on arrays
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        // Array.Find returns the first sound with that name, or null when none matches, in which
        // case it only logs.
        if (s != null)
            s.source.Play();
        else
            Debug.Log("Track name \"" + name + "\" does not exist");
    }

    public void StopSound(string name)
    {
        //searches for sound by name and stops if on arrays
        Sound s = System.Array.Find(sounds, sound => sound.name == name);
        if (s != null)
            s.source.Stop();
        else
            Debug.Log("Track name \"" + name + "\" does not exist");
    }
}
