/*
 * Keeps at most one battle card in a hand slot and reports each change to the owning controller.
 * InitHand parents the card under this slot and marks it drawn. ReturnBattleCardToDeck moves the
 * card back under the deck transform, hides it and frees the slot. Both then pass a shared change
 * record of +1 or -1 through the controller's OnBattleHandChanged. Initialize must run first,
 * because HandStateChanged dereferences the controller without a null check.
 */
using UnityEngine;

public class S_BattleHand : MonoBehaviour
{
    private C_BattleHand _controlllerHand;

    [SerializeField]
    private S_BattleCard _battleCard;

    public bool HandAvailable { get { return _battleCard == null; } }

    /// <summary>
    /// A single record is reused for every notification, so listeners only see the latest change
    /// and must read it during the callback.
    /// </summary>
    private BattleHandChangeInfo changeInfo = new BattleHandChangeInfo();


    private void HandStateChanged()
    {
        if(_controlllerHand.OnBattleHandChanged != null)
        {
            _controlllerHand.OnBattleHandChanged(this, changeInfo);
        }
    }

    public void Initialize(C_BattleHand controllerHand)
    {
        _controlllerHand = controllerHand;
    }

    public void InitHand(int handId, S_BattleCard battleCard)
    {
        _battleCard = battleCard;
        _battleCard.handId = handId;
        _battleCard.transform.SetParent(transform, false);
        // With worldPositionStays false the card keeps its local layout, and a zero anchored
        // position then centres it on this slot.
        _battleCard.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _battleCard.gameObject.SetActive(true);
        _battleCard.OnCardDrawn();

        changeInfo.cardAmountChange = 1;
        HandStateChanged();
    }

    public void ActivateComeback()
    {
        _battleCard.OnComebackActivated();
    }

    public void ReturnBattleCardToDeck(Transform transDeck)
    {
        // Set Parent and reset card info
        _battleCard.transform.SetParent(transDeck, false);
        _battleCard.OnCardDrawEnd();
        _battleCard.gameObject.SetActive(false);
        // A handId of -1 marks the card as outside any hand, and nulling the field makes
        // HandAvailable true again.
        _battleCard.handId = -1;
        _battleCard = null;

        changeInfo.cardAmountChange = -1;
        HandStateChanged();
    }

    public void SetCardTransformParent(Transform target)
    {
        _battleCard.transform.SetParent(target, false);
    }
}
