/*
 * Tracks a fixed set of hand slots for the player's tower, putting drawn cards into free slots and
 * passing per-slot actions on by slot index. The card count changes only through deltas raised on
 * the OnBattleHandChanged delegate. BattleHandChange adds up those deltas and then tells the tower
 * control that the hand changed. InitializeBattleHand must run first, because it stores the tower
 * control that BattleHandChange calls and subscribes that handler.
 */
using UnityEngine;
using System.Collections;
using System;

public class C_BattleHand : MonoBehaviour {

    public bool HandsEmpty
    {
        get { return _cardsInHand == 0; }
    }

    public bool HandsFull
    {
        get { return _cardsInHand == battleHands.Length; }
    }

    public int CardsInHand
    {
        get { return _cardsInHand; }
    }

    private int _cardsInHand = 0;
    private S_BattleHand _currentCardSelection;
    private C_TowerControl_Player _towerControl;

    public S_BattleHand[] battleHands;
    public Transform transCurrentSelection;
    public EventHandler<BattleHandChangeInfo> OnBattleHandChanged;

    /// <summary>
    /// Initializes one slot per frame and subscribes the counting handler only after that, so only
    /// changes raised after this point are counted.
    /// </summary>
    public IEnumerator InitializeBattleHand(C_TowerControl_Player towerControl)
    {
        _towerControl = towerControl;

        foreach (S_BattleHand hand in battleHands)
        {
            hand.Initialize(this);
            yield return null;
        }

        OnBattleHandChanged += BattleHandChange;
    }

    public void BattleHandChange(object sender, BattleHandChangeInfo args)
    {
        _cardsInHand += args.cardAmountChange;
        _towerControl.OnHandStateChanged();
    }

    /// <summary>
    /// Uses the lowest-index free slot; if every slot is occupied, the card is dropped without
    /// notice.
    /// </summary>
    public void AddCardToHand(S_BattleCard card)
    {
        for (int i = 0; i < battleHands.Length; ++i)
        {
            if (battleHands[i].HandAvailable)
            {
                battleHands[i].InitHand(i, card);
                return;
            }
        }
    }

    public void ActivateComeback()
    {
        for (int i = 0; i < battleHands.Length; i++)
        {
            if (!battleHands[i].HandAvailable)
            {
                battleHands[i].ActivateComeback();
            }
        }
    }

    public void ReturnCardToDeck(int handId, Transform transDeck)
    {
        if (!battleHands[handId].HandAvailable)
        {
            battleHands[handId].ReturnBattleCardToDeck(transDeck);
        }
    }

    public void OnBattleCardSelected(int handId)
    {
        battleHands[handId].SetCardTransformParent(transCurrentSelection);
        transCurrentSelection.GetComponent<RectTransform>().anchoredPosition = battleHands[handId].GetComponent<RectTransform>().anchoredPosition;
    }

    public void OnBattleCardUnSelected(int handId)
    {
        battleHands[handId].SetCardTransformParent(battleHands[handId].transform);
    }
}
