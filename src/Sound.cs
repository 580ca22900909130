/*
 * Inspector-editable sound entry; AudioManager matches its name and type and fills source in
 * Awake.
 */
using UnityEngine.Audio;
using UnityEngine;

[System.Serializable] public class Sound
{
    public string name;
    public string type;

    public AudioClip clip;

    [Range(0, 1)]
    public float volume;
    [Range(.1f, 3)]
    public float pitch;

    public bool loop;

    [HideInInspector]
    public AudioSource source;
}
