/*
 * End-of-round panel that shows a score and offers level selection, restart and continue buttons.
 * CountScore can animate the score text upward in fixed steps toward totalScore.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LosePanel : BasePanel
{

    [SerializeField]
    private float startupDelayTime;

    [SerializeField]
    private float scoreIncrementValue;

    [SerializeField]
    private float scoreIncrementDelayTime;

    // Final Score
    private float totalScore;

    // Score to be Incremented
    private float scoreIncrement;

    Text Score;

    Button LevelSelectionButton;
    Button RestartLevelButton;
    Button continueLevelButton;

    void Awake()
    {
        LevelSelectionButton = transform.Find("LevelSelectionButton").GetComponent<Button>();
        LevelSelectionButton.onClick.AddListener(OnLevelSelectionButton);

        RestartLevelButton = transform.Find("RestartLevelButton").GetComponent<Button>();
        RestartLevelButton.onClick.AddListener(OnRestartLevelButton);

        continueLevelButton = transform.Find("ContinueButton").GetComponent<Button>();
        continueLevelButton.onClick.AddListener(OnContinueButton);

        Score = transform.Find("Score").GetComponent<Text>();
    }

    public void SetScore(int value)
    {
        // Score is still null if Awake has not run yet, so an early call is ignored rather than
        // throwing.
        if (Score !=null)
        {
            Score.text = value.ToString();
        }
    }

    private IEnumerator CountScore()
    {
        yield return new WaitForSeconds(startupDelayTime);

        // The check runs before each step, so the last step can overshoot: with totalScore 10 and
        // a step of 3, the text shows 3, 6, 9, 12. A step of zero or less never reaches the total
        // and loops forever.
        while (scoreIncrement < totalScore)
        {
            scoreIncrement += scoreIncrementValue;
            Score.text = scoreIncrement.ToString();
            yield return new WaitForSeconds(scoreIncrementDelayTime);
        }
    }

    void OnContinueButton()
    {
        print("got");
    }

    void OnLevelSelectionButton()
    {
        SceneManager.LoadScene("02_LevelSelect");
        // timeScale is global and survives the scene load, so this clears any pause for the next
        // scene.
        Time.timeScale = 1;
    }

    void OnRestartLevelButton()
    {
        print("OnRestartLevelButton");
    }

   
}
