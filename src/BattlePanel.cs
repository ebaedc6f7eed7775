/*
 * Shows a score in the child text at ScoreBar/Score and acts as a pause button. Clicking the
 * settings button plays this object's AudioSource and sets the global time scale to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattlePanel : MonoBehaviour {
    Text Score;
    Button SettingButton;

    AudioSource audioSource;

    void Awake() {
        Score = transform.Find("ScoreBar/Score").GetComponent<Text>();
        SettingButton = transform.Find("SettingButton").GetComponent<Button>();
        SettingButton.onClick.AddListener(OnSettingButton);

        audioSource = GetComponent<AudioSource>();
    }

    void Start() {
    }

    public void SetScore(int score) {
        Score.text = score.ToString();
    }

    void OnSettingButton() {
        audioSource.Play();
        Time.timeScale = 0;
    }
}
