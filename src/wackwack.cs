/*
 * Swaps the sprites of a chest-opening animation for one of five chest types. Initialize records
 * the type and sets the bottom sprite, plus the low-stage lid on both the closed and the open top
 * images. OnPhaseTwoe and OnPhaseThree then move the open top image to the mid and high stages of
 * the same type. CloseChest shows the closed top again and plays the Animator's "Closing" state.
 * The open-start and open-done callbacks are passed straight on to openerChest, which must be
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class wackwack : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize and read by both phase methods, so Initialize must run before them.
    /// </summary>
    private ChestType _currentChestType;

    public S_OpenChest openerChest;

    [Header("UI References")]
    public Image imgChestBottom;
    public Image imgChestTop;
    public Image imgChestOpenTop;
    public GameObject contGlow;
    public GameObject objSparkle;

    /// <summary>
    /// Each chest type has four sprites: a bottom and three lid stages. The low stage is set by
    /// Initialize, the mid stage by OnPhaseTwoe and the high stage by OnPhaseThree.
    /// </summary>
    [Header("Sprite References")]
    [Header("[Chest - Common]")]
    public Sprite chestBottomCommon;
    public Sprite chestLowCommon;
    public Sprite chestMidCommon;
    public Sprite chestHighCommon;

    [Header("[Chest - Rare]")]
    public Sprite chestBottomRare;
    public Sprite chestLowRare;
    public Sprite chestMidRare;
    public Sprite chestHighRare;

    [Header("[Chest - Epic]")]
    public Sprite chestBottomEpic;
    public Sprite chestLowEpic;
    public Sprite chestMidEpic;
    public Sprite chestHighEpic;

	[Header("[Chest - Free]")]
	public Sprite chestBottomFree;
	public Sprite chestLowFree;
	public Sprite chestMidFree;
	public Sprite chestHighFree;

	[Header("[Chest - Cell]")]
	public Sprite chestBottomCell;
	public Sprite chestLowCell;
	public Sprite chestMidCell;
	public Sprite chestHighCell;


	public void Initialize(ChestType chestType)
    {
        _currentChestType = chestType;

        // A type outside these five cases leaves all three images unchanged.
        switch (_currentChestType)
        {
            case ChestType.COMMON:
                imgChestBottom.sprite = chestBottomCommon;
                imgChestOpenTop.sprite = chestLowCommon;
                imgChestTop.sprite = chestLowCommon;
                break;
            case ChestType.RARE:
                imgChestBottom.sprite = chestBottomRare;
                imgChestOpenTop.sprite = chestLowRare;
                imgChestTop.sprite = chestLowRare;
                break;
            case ChestType.EPIC:
                imgChestBottom.sprite = chestBottomEpic;
                imgChestOpenTop.sprite = chestLowEpic;
                imgChestTop.sprite = chestLowEpic;
                break;
			case ChestType.FREE:
				imgChestBottom.sprite = chestBottomFree;
				imgChestOpenTop.sprite = chestLowFree;
				imgChestTop.sprite = chestLowFree;
				break;
			case ChestType.CELL:
				imgChestBottom.sprite = chestBottomCell;
				imgChestOpenTop.sprite = chestLowCell;
				imgChestTop.sprite = chestLowCell;
				break;
		}
    }

    public void OnChestInitialOpenDone()
    {
        openerChest.OnChestInitialOpenDone();
    }

    public void OnChestInitialOpenStarting()
    {
        openerChest.OnChestInitialOpenStarting();
    }

    public void OnPhaseOne() { }

    /// <summary>
    /// Only the open top image changes; the closed top keeps its low sprite for CloseChest to show.
    /// </summary>
    public void OnPhaseTwoe()
    {
        switch (_currentChestType)
        {
            case ChestType.COMMON:
                imgChestOpenTop.sprite = chestMidCommon;
                break;
            case ChestType.RARE:
                imgChestOpenTop.sprite = chestMidRare;
                break;
            case ChestType.EPIC:
                imgChestOpenTop.sprite = chestMidEpic;
                break;
			case ChestType.FREE:
				imgChestOpenTop.sprite = chestMidFree;
				break;
			case ChestType.CELL:
				imgChestOpenTop.sprite = chestMidCell;
				break;
		}
    }

    public void OnPhaseThree()
    {
        switch (_currentChestType)
        {
            case ChestType.COMMON:
                imgChestOpenTop.sprite = chestHighCommon;
                break;
            case ChestType.RARE:
                imgChestOpenTop.sprite = chestHighRare;
                break;
            case ChestType.EPIC:
                imgChestOpenTop.sprite = chestHighEpic;
                break;
			case ChestType.FREE:
				imgChestOpenTop.sprite = chestHighFree;
				break;
			case ChestType.CELL:
				imgChestOpenTop.sprite = chestHighCell;
				break;
		}
    }

    public void CloseChest()
    {
        // The open lid is hidden and the closed lid shown before the closing animation starts.
        imgChestOpenTop.gameObject.SetActive(false);
        imgChestTop.gameObject.SetActive(true);

        // GetComponent runs on every call and expects an Animator on this object with a state
        // named "Closing".
        GetComponent<Animator>().Play("Closing");
    }

    public void ResetWack()
    {
        // Reactivates the glow container and sparkle object; nothing in this class deactivates
        // them.
        contGlow.SetActive(true);
        objSparkle.SetActive(true);
    }
}
