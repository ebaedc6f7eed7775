/*
 * Settings panel whose audio toggle switches the global AudioListener volume between 0 and 1, and
 * whose return button sets the time scale back to 1, undoing a pause such as BattlePanel's. Awake
 * looks up the children, hides the restart and quit buttons, and sets the audio toggle to match
 * the current volume.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelSelectSettingPanel : MonoBehaviour
{

    Toggle AudioToggle;
    Toggle ShakeToggle;
    Button RestartLevelButton;
    Button ReturnButton;
    Button QuitButton;

    AudioSource audioSource;

    void Awake()
    {

        AudioToggle = transform.Find("AudioToggle").GetComponent<Toggle>();
        AudioToggle.onValueChanged.AddListener(OnAudioToggle);

        ShakeToggle = transform.Find("ShakeToggle").GetComponent<Toggle>();
        ShakeToggle.onValueChanged.AddListener(OnShakeToggle);

        RestartLevelButton = transform.Find("RestartLevelButton").GetComponent<Button>();
        ReturnButton = transform.Find("ReturnButton").GetComponent<Button>();
        ReturnButton.onClick.AddListener(OnReturnButton);

        QuitButton = transform.Find("QuitButton").GetComponent<Button>();




        RestartLevelButton.gameObject.SetActive(false);
        QuitButton.gameObject.SetActive(false);

        audioSource = GetComponent<AudioSource>();

        // Any nonzero volume, such as 0.5, counts as on. The listener is already attached, so if
        // this changes isOn it fires OnAudioToggle, which rounds the volume to exactly 1 or 0.
        if (AudioListener.volume==0)
        {
            AudioToggle.isOn = false;
        }
        else
        {
            AudioToggle.isOn = true;
        }
    }
    void Start()
    {
        
    }

    void OnAudioToggle(bool isOn)
    {
        print("OnAudioToggle");

        if (AudioToggle.isOn == true)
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
        print("OnShakeToggle");
    }
    void OnReturnButton()
    {
        TikTak();
        Time.timeScale = 1;
        print("OnReturnButton");
    }

    public void OnVibrate()
    {
    }
    public void OnSound()
    {
        // Flips the volume without reading AudioToggle: any nonzero level becomes 0, and 0 becomes
        // 1.
        if (AudioListener.volume != 0)
        {

            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
    }

    public void TikTak()
    {
    }
}
