/*
 * Level-up screen that counts tower health and max energy up from the previous level's values to
 * the current level's. Start derives both levels from the player's experience and fills the
 * starting texts through InitTowerInfo. OnLevelUp, when called, shows the new level and starts six
 * counting coroutines: three for totals and three for increments. The first click sets
 * _canClosePanel, which makes every running count jump to its end value. The second click destroys
 * the screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class S_PlayerLevelScreen : MonoBehaviour, IPointerClickHandler
{
    public Text playerLevel;

    public Text towerCurrentHp;
    public Text mainTowerCurrentHp;

    public Text towerIncrement;
    public Text mainTowerIncrement;

    public Text maxEnergyCurrent;
    public Text maxEnergyIncrement;

    private bool _canClosePanel = false;

    private int _currentLevel;
    private int _prevLevel;

    private int _currentTowerHp;
    private int _currentTowerIncrement;

    private int _mainTowerHp;
    private int _mainTowerIncrement;

    private int _maxEnergy;
    private int _maxEnergyIncrement;

    private float _scoreCountWait = 0.01f;

    void Start()
    {
        _currentLevel = D_AllStaticDatas.ExpToLevel(C_PlayerManager.Instance.playerData.PlayerExperience);
        // The previous level is one below the current one but never less than 1. At level 1 both
        // levels are therefore equal, every increment is zero and no count runs.
        _prevLevel = D_AllStaticDatas.ExpToLevel(C_PlayerManager.Instance.playerData.PlayerExperience) - 1;

        if(_prevLevel <= 0)
        {
            _prevLevel = 1;
        }

        playerLevel.text = _prevLevel.ToString();

        InitTowerInfo();
    }

    public void OnEndAnim() { }

    public void OnLevelUp()
    {
        playerLevel.text = _currentLevel.ToString();

        StartCoroutine(CountScore(_currentTowerHp, (_currentTowerHp + _currentTowerIncrement), towerCurrentHp, "HP: "));
        StartCoroutine(CountScore(_mainTowerHp, (_mainTowerHp + _mainTowerIncrement), mainTowerCurrentHp, "HP: "));
        StartCoroutine(CountScore(_maxEnergy, (_maxEnergy + _maxEnergyIncrement), maxEnergyCurrent, "EN: "));

        StartCoroutine(CountScore(0, _currentTowerIncrement, towerIncrement));
        StartCoroutine(CountScore(0, _mainTowerIncrement, mainTowerIncrement));
        StartCoroutine(CountScore(0, _maxEnergyIncrement, maxEnergyIncrement));
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_canClosePanel)
        {
            _canClosePanel = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Counts currentValue up to endValue and writes prefix plus the value after each step. The
    /// step shrinks as the gap closes and never exceeds it, so the count lands exactly on endValue.
    /// Example: a gap of 150 moves 10 at a time five times, down to a gap of 100, then 1 at a time.
    /// If endValue is not above currentValue, the text is never written.
    /// </summary>
    private IEnumerator CountScore(int currentValue, int endValue, Text thisText, string prefix = " + ")
    {
        int scoreCountStep = 0;

        while (currentValue < endValue)
        {
            if (!_canClosePanel)
            {
                if ((endValue - currentValue) > 5000)
                {
                    scoreCountStep = 1000;
                }
                else if ((endValue - currentValue) > 1000)
                {
                    scoreCountStep = 100;
                }
                else if ((endValue - currentValue) > 100)
                {
                    scoreCountStep = 10;
                }
                else
                {
                    scoreCountStep = 1;
                }

                currentValue += scoreCountStep;
            }
            else
            {
                currentValue = endValue;
            }

            // The increments are written with a " + " prefix, the totals keep their "HP: " or
            // "EN: " label from InitTowerInfo.
            thisText.text = prefix + currentValue;
            // Realtime waiting keeps counting while Time.timeScale is zero. Each step waits at
            // least 0.01 seconds and at least one frame.
            yield return new WaitForSecondsRealtime(_scoreCountWait);
        }
    }

    private void InitTowerInfo()
    {
        // Totals start at the previous level's values, and each increment is the difference up to
        // the current level's value.
        _currentTowerHp = System.Convert.ToInt32(G_FormulaOne.GetNormalBatteryHealth(_prevLevel));
        _currentTowerIncrement = System.Convert.ToInt32(G_FormulaOne.GetNormalBatteryHealth(_currentLevel)) - _currentTowerHp;
        towerCurrentHp.text = "HP: " + _currentTowerHp.ToString();

        _mainTowerHp = System.Convert.ToInt32(G_FormulaOne.GetMainBatteryHealth(_prevLevel));
        _mainTowerIncrement = System.Convert.ToInt32(G_FormulaOne.GetMainBatteryHealth(_currentLevel)) - _mainTowerHp;
        mainTowerCurrentHp.text = "HP: " + _mainTowerHp.ToString();

        _maxEnergy = G_FormulaOne.GetMaxEnergy(_prevLevel);
        _maxEnergyIncrement = G_FormulaOne.GetMaxEnergy(_currentLevel) - _maxEnergy;
        maxEnergyCurrent.text = "EN: " + _maxEnergy.ToString();
    }
}
