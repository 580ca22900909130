/*
 * Runs the main menu. It starts menu music through AudioManager, switches canvasses, loads the
 * game scene and passes slider values to exposed mixer parameters.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Audio;

public class MenuManager : MonoBehaviour
{
    public GameObject[] canvasses;
    public AudioMixer mainVolumeMixer;
    void Start()
    {
        FindObjectOfType<AudioManager>().PlaySound("MenuMusic1");
    }

    public void PlayButton()
    {
        FindObjectOfType<AudioManager>().StopSound("MenuMusic1");
        // Stops the music first, because AudioManager persists into the loaded scene.
        SceneManager.LoadScene("SampleScene");
    }

    public void QuitButton()
    {
        Application.Quit();
    }

    public void SwitchMenu(GameObject menu)
    {
        // Only the given canvas stays active; every other one in the list is turned off.
        foreach(GameObject canvas in canvasses)
        {
            if (canvas != menu)
            {
                canvas.SetActive(false);
            }
            else
            {
                canvas.SetActive(true);
            }
        }
    }

    public void UpdateMainVolume(float volume)
    {
        // The slider value goes unchanged to the exposed parameter named "MainVolume".
        mainVolumeMixer.SetFloat("MainVolume", volume);
    }
    public void UpdateMusicVolume(float volume)
    {
        mainVolumeMixer.SetFloat("MusicVolume", volume);
    }
    public void UpdateWeaponsVolume(float volume)
    {
        mainVolumeMixer.SetFloat("WeaponsVolume", volume);
    }
}
