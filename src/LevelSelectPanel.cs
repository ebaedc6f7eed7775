/*
 * Finds the Settings, Leaderboard and Credits child buttons by name once in Awake and routes each
 * button's click to its own handler method.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelSelectPanel : MonoBehaviour
{
    
    
    Button Settings;
    Button Leaderboard;
    Button Credits;
    void Awake()
    {

        // transform.Find returns null when no direct child has this name, so a renamed child makes
        // the GetComponent call throw here.
        Settings = transform.Find("Settings").GetComponent<Button>();
        Settings.onClick.AddListener(OnSettingsButton);

        Leaderboard = transform.Find("Leaderboard").GetComponent<Button>();
        Leaderboard.onClick.AddListener(OnLeaderboardButton);
    
        Credits = transform.Find("Credits").GetComponent<Button>();
        Credits.onClick.AddListener(OnCreditsButton);
       


    }

    void OnSettingsButton()
    {
    }
      
    void OnLeaderboardButton()
    {
    }

    void OnCreditsButton()
    {
    }

   
}
