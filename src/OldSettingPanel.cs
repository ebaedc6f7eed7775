/*
 * In-game settings panel. The audio toggle switches the global volume between 1 and 0, return and
 * quit set the time scale back to 1, and quit also loads the level select scene. Each button calls
 * TikTak before acting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OldSettingPanel : BasePanel
{
    Toggle AudioToggle;     // On/Off for audio
    Toggle ShakeToggle;     // On/Off for shaking

    Button RestartLevelButton;
    Button ReturnButton;
    Button QuitButton;

    AudioSource audioSource;



    void Awake()
    {
        AudioToggle = transform.Find("AudioToggle").GetComponent<Toggle>();
        AudioToggle.onValueChanged.AddListener(OnAudioToggle);
        ShakeToggle = transform.Find("ShakeToggle").GetComponent<Toggle>();
        RestartLevelButton = transform.Find("RestartLevelButton").GetComponent<Button>();
        RestartLevelButton.onClick.AddListener(OnRestartLevelButton);
        ReturnButton = transform.Find("ReturnButton").GetComponent<Button>();
        ReturnButton.onClick.AddListener(OnReturnButton);
        QuitButton = transform.Find("QuitButton").GetComponent<Button>();
        QuitButton.onClick.AddListener(OnQuitButton);

        audioSource = GetComponent<AudioSource>();

        // Only a volume of exactly 1 counts as on, so 0.5 shows as off. If that changes isOn, the
        // attached listener then sets the volume to 0.
        if (AudioListener.volume==1)
        {
            AudioToggle.isOn = true;
        }
        else
        {
            AudioToggle.isOn = false;
        }
        
        ShakeToggle.onValueChanged.AddListener(OnShakeToggle);
    }
    void Start()
    {
        
    }

    void OnAudioToggle(bool isOn)
    {
        // Reads the field rather than the isOn argument; both hold the new value by the time Unity
        // invokes this listener.
        if (AudioToggle.isOn ==true)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = 0;
        }
        
    }
    void OnShakeToggle(bool isOn)
    {
    }
    void OnReturnButton()
    {
        TikTak();
        Time.timeScale = 1;
    }
    void OnRestartLevelButton()
    {
        TikTak();
    }
    void OnNextLevel()
    {
    }
    void OnQuitButton()
    {
        TikTak();

        // LoadScene takes effect only after the current frame, so the time-scale reset on the next
        // line still runs.
        SceneManager.LoadScene("02_LevelSelect");
        Time.timeScale = 1;


    }

    public void TikTak()
    {
    }

}
