/*
 * Shows one consumable type on the selection screen, either as an owned item with its count or as
 * a dimmed unowned slot. Both initializers record the selection screen, which this frame notifies
 * when it is pressed. One of the two must run before any press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class S_ConsumableSelectionFrame : MonoBehaviour, IPointerDownHandler
{
    private S_ConsumableSelection _selectionController;

    [HideInInspector] public Animator anim;
    [HideInInspector] public ConsumablesInfo consumableInfo;
    public ConsumableType conType;

    [Header("References")]
    public Image imgFrameGlow;
    public Image imgItem;
    public Image imgFrame;
    public Image glow;
    public Text txtCount;

    /// <summary>
    /// The count is shown as "x" followed by the stored amount, for example "x3".
    /// </summary>
    public void InitializeFrame(S_ConsumableSelection selectionController, ConsumablesInfo info)
    {
        imgItem.sprite = D_AllStaticDatas.GetConsumableStaticInfo(info.consumableType).consumableSprite;
        txtCount.text = "x" + info.consumableAmount;

        consumableInfo = info;
        conType = info.consumableType;

        _selectionController = selectionController;
        anim = GetComponent<Animator>();
    }

    public void InitializeEmptyFrame(S_ConsumableSelection selectionController, ConsumableType type)
    {
        imgItem.sprite = D_AllStaticDatas.GetConsumableStaticInfo(type).consumableSprite;
        // Multiplying a Unity Color by 0.5 halves all four channels, alpha included, so the item
        // becomes darker and semi-transparent. Calling this twice would dim it again.
        imgItem.color *= 0.5f;
        glow.enabled = false;
        imgFrameGlow.enabled = false;
        imgFrame.color *= 0.5f;
        // A null info marks the frame as unowned, while conType still records the consumable type
        // it shows.
        consumableInfo = null;
        conType = type;

        _selectionController = selectionController;
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// The press is passed to the selection screen, which decides whether the highlight changes.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        _selectionController.OnConsumableFrameSelected(this);
    }
}
