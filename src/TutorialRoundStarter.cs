/*
 * Starts a tutorial match. OnTutorialPressed opens the matchmaking panel and runs TutorialRound on
 * the game manager. TutorialRound loads the board chosen by wackIndex and then switches to the
 * battle scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialRoundStarter : MonoBehaviour
{
    public int wackIndex;

    private IEnumerator TutorialRound()
    {
        yield return new WaitForSeconds(0.5f);

        // For example, wackIndex 2 loads Tutorial/SpecificData/Tutorial_2_BattleBoardData.
        BattleBoard board = Resources.Load<SO_BattleBoardData>("Tutorial/SpecificData/Tutorial_" + this.wackIndex + "_BattleBoardData").boardData;
        C_GameManager.Instance.battleBoard = board;
        
        yield return new WaitForSeconds(0.5f);
        C_GameManager.Instance.StartCoroutine(C_GameManager.Instance.SwitchScene("10_BattleScreen", new LoadingTransitionInfo(LoadingTransitionType.FADE_IMAGE, 1f), C_GameManager.Instance.FakeLoad(0f, 0.5f, 1f)));
    }

    public void OnTutorialPressed()
    {
        Locator.UIManager.OpenPanel<MatchmakingPanel>();
        // Starting the coroutine on the manager ties its lifetime to the manager's object rather
        // than to this one.
        C_GameManager.Instance.searchGameRoutine = C_GameManager.Instance.StartCoroutine(this.TutorialRound());

    }
}
