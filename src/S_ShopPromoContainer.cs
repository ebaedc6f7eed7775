/*
 * Shop promotion card that shows the item, its discounted price, the price before discount and a
 * countdown to the promotion's end time. Initialize fills the texts and binds the buy button to an
 * in-app purchase of _iapId, then starts the timer coroutine. When the countdown reaches zero, the
 * card destroys its own GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class S_ShopPromoContainer : MonoBehaviour
{
    private ShopPromotionInfo thisPromoInfo;

    private decimal thisPriceValue;

    /// <summary>
    /// Countdown layouts; StartTimer chooses one by whether at least a full day or a full hour
    /// remains.
    /// </summary>
    private const string dayTimeFormat = "{0} D {1} H {2} M {3} S";
    private const string hourTimeFormat = "{0} H {1} M {2} S";
    private const string minuteTimeFormat = "{0} M {1} S";

    [SerializeField]
    private Button buyButton;
    [SerializeField]
    private Image itemImg;
    [SerializeField]
    private Text itemDescription;
    [SerializeField]
    private Text itemPreviousPrice;
    [SerializeField]
    private Text itemDiscountedPrice;
    [SerializeField]
    private Text itemDiscountRate;
    [SerializeField]
    private Text saleTimeLeft;

    public void Initialize(ShopPromotionInfo _promoInfo, string _price, decimal _priceVal, string _prefix, string _postfix, string _iapId)
    {
        thisPromoInfo = _promoInfo;
        thisPriceValue = _priceVal;

        itemImg.sprite = _promoInfo.promoItemSprite;
        itemDescription.text = _promoInfo.description;
        // Decimal's default ToString prints every digit it has, so 100 / 70 * 4.99 shows as
        // 7.128571 followed by more digits.
        itemPreviousPrice.text = _prefix + " " + GetPreviousPrice().ToString() + " " + _postfix;
        itemDiscountedPrice.text = _price;
        itemDiscountRate.text = thisPromoInfo.offerPercentage + "%";
        buyButton.onClick.AddListener(() => IAPManager.instance.BuyProduct(_iapId));

        StartCoroutine(StartTimer());
    }

    private decimal GetPreviousPrice()
    {
        // Recovers the pre-discount price from the shown price and the percentage. For example,
        // 100 / (100 - 50) * 4.99 gives 9.98. An offerPercentage of 100 throws DivideByZeroException.
        return ((decimal)100 / (100 - thisPromoInfo.offerPercentage) * thisPriceValue);
    }

    private IEnumerator StartTimer()
    {
        TimeSpan timeSpanDeduction = new TimeSpan(0, 0, 1);

        // Remaining time is the stored promotion end time minus the server's current time. If that
        // is already past, the loop is skipped and the card is destroyed at once.
        TimeSpan timeSpan = Convert.ToDateTime(C_PlayerManager.Instance.playerData.ShopPromoInfo.timestamp).Subtract(ServerTimeGetter.singleton.GetCurrentDateTime());

        while (timeSpan.TotalSeconds > 0)
        {
            // A span of 1 day 2 h 3 min 4 s shows as "1 D 2 H 3 M 4 S"; under one hour only
            // minutes and seconds are shown.
            if (timeSpan.TotalDays >= 1)
            {
                saleTimeLeft.text = string.Format(dayTimeFormat, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
            else if (timeSpan.TotalHours >= 1)
            {
                saleTimeLeft.text = string.Format(hourTimeFormat, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
            else
            {
                saleTimeLeft.text = string.Format(minuteTimeFormat, timeSpan.Minutes, timeSpan.Seconds);
            }

            // The span is read once and then reduced by one second per wait. WaitForSeconds
            // follows scaled time, so the countdown slows or stops with Time.timeScale.
            yield return new WaitForSeconds(1);

            timeSpan = timeSpan.Subtract(timeSpanDeduction);
        }

        Destroy(this.gameObject);
    }
}
