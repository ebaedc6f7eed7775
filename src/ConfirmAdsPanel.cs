/// <summary>
/// The prompt before a rewarded ad: the same yes/no behaviour and arguments as
/// ConfirmPurchasePanel, under its own view.
/// </summary>
public class ConfirmAdsPanel : ConfirmPurchasePanel
{
}
