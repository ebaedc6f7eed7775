/*
 * Debug helper that sets up player data at startup in test mode. At run time, keys change player
 * data, save the changed part and refresh the main menu UI. It also logs when login completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TestingScript : MonoBehaviour {
    static Action testA;
    static Action testB;
    static Action testC;
    static Action testD;
    

    /// <summary>
    /// LoginCompleted is static, so OnDisable removes the handler to stop the event from calling
    /// this component after it is disabled or destroyed.
    /// </summary>
    private void OnEnable () {

        C_PlayFabManager.LoginCompleted += LoginComplete;
    }
    private void OnDisable () {

        C_PlayFabManager.LoginCompleted -= LoginComplete;
    }

    private void Awake () {
        // Initialises the player from the stored custom data when it exists, or from null
        // otherwise. In both cases the locally saved data is loaded afterwards.
        if (C_PlayFabManager.Instance.testMode) {
            if (C_PlayerManager.Instance.customData != null) {
                Debug.Log ("Init player...");
                C_PlayerManager.Instance.InitPlayer (C_PlayerManager.Instance.customData.playerDataContainer);

            } else C_PlayerManager.Instance.InitPlayer (null);

            C_PlayerManager.Instance.LoadPlayerDataLocally ();

        }

    }

    void LoginComplete (bool isNew) {
        Debug.Log ("Login completed...");
    }

    void Update () {
        if (Input.GetKeyDown(KeyCode.W)) {
            C_PlayerManager.Instance.playerData.CrownChestCounter = 10;
            // The two empty lambdas fill the callback arguments of SaveChestRewards.
            C_PlayerManager.Instance.SaveChestRewards(true, () => { return; }, () => { return; });
        }
        if (Input.GetKeyDown (KeyCode.E)) {
            C_PlayerManager.Instance.playerData.PlayerExperience += 10;
            MainMenuPanel.RefreshPlayerUI (false);
        }
        if (Input.GetKeyDown (KeyCode.R)) {
            C_PlayerManager.Instance.playerData.PlayerExperience += 100;
            MainMenuPanel.RefreshPlayerUI (false);
        }
        if (Input.GetKeyDown (KeyCode.G)) {
            // Gold and gems are changed in playerData and then copied to the manager's PlayerGold
            // and PlayerGem properties; experience and trophies change only playerData.
            C_PlayerManager.Instance.playerData.PlayerGold += 1000000;
            C_PlayerManager.Instance.PlayerGold = C_PlayerManager.Instance.playerData.PlayerGold;
            MainMenuPanel.RefreshPlayerUI (false);
        }
        if (Input.GetKeyDown (KeyCode.H)) {
            C_PlayerManager.Instance.playerData.PlayerGems += 1000;
            C_PlayerManager.Instance.PlayerGem = C_PlayerManager.Instance.playerData.PlayerGems;
            MainMenuPanel.RefreshPlayerUI (false);
        }

        if (Input.GetKeyDown (KeyCode.C)) {
            C_PlayerManager.Instance.GrantEarnedChest(AreaId.DIMENSION_2, ChestRarity.COMMON);

            // The chest list is serialised to JSON after the grant, so it includes the new common
            // chest before the save.
            C_PlayerManager.Instance.PlayerChestList = JsonUtility.ToJson(C_PlayerManager.Instance.playerData.ChestOwned);

            C_PlayerManager.Instance.SaveChestRewards(true, () => { return; }, () => { return; });
        }

        if (Input.GetKeyDown (KeyCode.T)) {
            C_PlayerManager.Instance.playerData.PlayerTrophies -= 10;
            C_PlayerManager.Instance.SaveTrophyProgress ();
        }
    }
}
