using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Audio;

public class MenuManager : MonoBehaviour
{
    public GameObject[] canvasses;
    public AudioMixer mainVolumeMixer;
    void Start()
    {
        // Uses whatever AudioManager instance is found first.
        FindObjectOfType<AudioManager>().PlaySound("MenuMusic1");
    }

    public void PlayButton()
    {
        FindObjectOfType<AudioManager>().StopSound("MenuMusic1");
        SceneManager.LoadScene("SampleScene");
    }

    public void QuitButton()
    {
        Application.Quit();
    }

    /// <summary>
    /// Turns on only the given canvas and turns off every other one.
    /// </summary>
    public void SwitchMenu(GameObject x)
    {
        foreach(GameObject i in canvasses)
        {
            if (i != x)
            {
                i.SetActive(false);
            }
            else
            {
                i.SetActive(true);
            }
        }
    }

    /// <summary>
    /// These write to exposed mixer parameters by name, so the names must match the mixer asset.
    /// </summary>
    public void UpdateMainVolume(float x)
    {
        mainVolumeMixer.SetFloat("MainVolume", x);
    }
    public void UpdateMusicVolume(float x)
    {
        mainVolumeMixer.SetFloat("MusicVolume", x);
    }
    public void UpdateWeaponsVolume(float x)
    {
        mainVolumeMixer.SetFloat("WeaponsVolume", x);
    }
}
