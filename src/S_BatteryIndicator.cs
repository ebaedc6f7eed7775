/*
 * Shows a battery's health as a row of bars. S_BattleBattery subscribes SetBatteryValue and
 * UpdateBatteryColor to its value-changed event and UpdateBatteryAlphaColor to its damage event,
 * and it calls OnBatteryDestroyed directly. Awake must run first, because it sets thresholdFactor
 * and collects two sprite renderers per bar: a flash overlay and a colored fill. Each bar's
 * S_BatteryIndicatorBar.isReady is the shared state: SetBatteryValue flips it and plays the gain
 * or lose animation, and the color and flash methods only touch bars where it is true. The root
 * Animator also receives the normalized value and the destroy signals.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class S_BatteryIndicator : MonoBehaviour {
    private Animator _anim;

    private Vector3 _batteryTopValue;
    private Vector3 _batteryFillValue;

    private Color _colorChange;

    /// <summary>
    /// Awake replaces both arrays with new ones sized to batteryBar, so anything set in the
    /// inspector is discarded; index i matches batteryBar[i], and the later if checks allow for an
    /// entry the lookup left empty.
    /// </summary>
    [SerializeField]
    private SpriteRenderer[] whiteBatteryBars;

    [SerializeField]
    private SpriteRenderer[] whiteBatteryBars2;    

    public S_BatteryIndicatorBar[] batteryBar;

    /// <summary>
    /// Normalized health per bar, set in Awake to 1 / batteryBar.Length, so any inspector value is
    /// overwritten.
    /// </summary>
    public float thresholdFactor;

    public float batteryTopPosYZero;
    public float batteryTopPosYMax;

    public float batteryFillScaleXZero;
    public float batteryFillScaleXMax;

    private static Color batteryColorZero = new Color(1.0f, 0.0f, 0.0f);
    private static Color batteryColorMax = new Color(0.219f, 0.796f, 0.815f);

    private Color whiteColorAlphaStart = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    private Color whiteColorAlphaEnd = Color.red;

    //light green (0, 1, 0)
    private Color GreenColor = new Color(0f, 1f, 0f);
    //lime (0.678, 1, 0)
    private Color GreenYellowColor = new Color(0.678f, 1f, 0f);
    //yellow (1, 1, 0)
    private Color YellowColor = new Color(1f, 1f, 0f);
    //orange (1, 0.647, 0)
    private Color YellowRedColor = new Color(1f, 0.647f, 0f);
    //standard red (1, 0, 0)
    private Color redColor = new Color(1f, 0f, 0f);

    void Awake()
    {
        // With an empty batteryBar array this float division gives infinity without throwing, and
        // both loops below do nothing.
        thresholdFactor = 1f / batteryBar.Length;

        int len = batteryBar.Length;

        whiteBatteryBars = new SpriteRenderer[len];
        whiteBatteryBars2 = new SpriteRenderer[len];

        for (int i = 0; i < len; i++)
        {
            whiteBatteryBars[i] = batteryBar[i].transform.GetComponent<SpriteRenderer>("Sprite_Bar (1)");

            if(whiteBatteryBars[i])
            {
                // Flash overlays start as fully transparent white.
                whiteBatteryBars[i].color = whiteColorAlphaStart;
            }
        }

        _anim = GetComponent<Animator>();

        for (int i = 0; i < len; i++)
        {
            whiteBatteryBars2[i] = batteryBar[i].transform.GetComponent<SpriteRenderer>("Sprite_Bar");

            if (whiteBatteryBars2[i])
            {
                // Fill renderers start green, which UpdateBatteryColor leaves in place while
                // health is at 0.8 or above.
                whiteBatteryBars2[i].color = GreenColor;
            }
        }
    }

    public void SetBatteryValue(object sender, BatteryState batteryState)
    {
        for (int i = 0; i < batteryBar.Length; i++)
        {
            // Bar i is on when health reaches i * thresholdFactor. With five bars (factor 0.2) and
            // health 0.5, bars 0 to 2 (thresholds 0, 0.2, 0.4) stay or turn on, and bars 3 and 4
            // turn off. Bar 0 counts as on even at zero.
            if (batteryState.NormalizedValue >= i * thresholdFactor)
            {
                // isReady makes GainBar play only on the change from off to on, not on every
                // update.
                if (!batteryBar[i].isReady)
                {
                    batteryBar[i].gameObject.SetActive(true);
                    batteryBar[i].isReady = true;

                    batteryBar[i].GetComponent<Animator>().enabled = true;
                    batteryBar[i].GetComponent<Animator>().Play("GainBar");
                }
            }
            else
            {
                // The bar's GameObject is left active here; only its LoseBar animation is started.
                if (batteryBar[i].isReady)
                {
                    batteryBar[i].isReady = false;

                    batteryBar[i].GetComponent<Animator>().enabled = true;
                    batteryBar[i].GetComponent<Animator>().Play("LoseBar");
                }
            }
        }

        if (_anim.isInitialized)
        {
            _anim.SetFloat("BatteryStateNormalized", (float)batteryState.NormalizedValue);
        }
    }

    public void UpdateBatteryColor(object sender, BatteryState batteryState)
    {
        float lerpValue = 0f;

        for (int i = 0; i < batteryBar.Length; i++)
        {
            lerpValue = 0f;

            if (batteryBar[i].isReady && whiteBatteryBars2[i])
            {
                // Bands are tested from the bottom up, so each health range picks one pair of
                // colors; at 0.8 or above no branch runs and the fill keeps its current color.
                if(batteryState.NormalizedValue < 0.2)
                {
                    // lerpValue goes 0.33, 0.66, 0.99, then 1.32 before the loop exits. Color.Lerp
                    // clamps the last step to 1, so the color left on the bar is the second color
                    // of the pair, and all steps happen within this one call.
                    while (lerpValue <= 1)
                    {
                        lerpValue += 0.33f;

                        whiteBatteryBars2[i].color = Color.Lerp(YellowRedColor, redColor, lerpValue);
                    }
                }
                else if (batteryState.NormalizedValue < 0.4)
                {
                    while (lerpValue <= 1)
                    {
                        lerpValue += 0.33f;

                        whiteBatteryBars2[i].color = Color.Lerp(YellowColor, YellowRedColor, lerpValue);
                    }
                }
                else if (batteryState.NormalizedValue < 0.6)
                {
                    while (lerpValue <= 1)
                    {
                        lerpValue += 0.33f;

                        whiteBatteryBars2[i].color = Color.Lerp(GreenYellowColor, YellowColor, lerpValue);
                    }
                }
                else if (batteryState.NormalizedValue < 0.8)
                {
                    while (lerpValue <= 1)
                    {
                        lerpValue += 0.33f;

                        whiteBatteryBars2[i].color = Color.Lerp(GreenColor, GreenYellowColor, lerpValue);
                    }
                }
            }
        }
    }

    public void UpdateBatteryAlphaColor(object sender, DamageInfo args)
    {
        for (int i = 0; i < batteryBar.Length; i++)
        {
            if (batteryBar[i].isReady && whiteBatteryBars[i])
            {
                // Runs on each damage event for every shown bar that has an overlay. It tweens
                // from transparent white to red over 0.3 seconds, with one ping-pong loop.
                LeanTween.value(whiteBatteryBars[i].gameObject, whiteColorAlphaStart, whiteColorAlphaEnd, 0.3f).setLoopPingPong(1);
            }
        }
    }

    public void OnBatteryDestroyed()
    {
        // S_BattleBattery reaches this through ShowBatteryDestroyedAnim; it fires the Destroy
        // trigger and latches the BatteryDestroyed bool on the root Animator.
        _anim.SetTrigger("Destroy");
        _anim.SetBool("BatteryDestroyed", true);
    }

    [Header("Debug")]
    [Range(0, 1)]
    public float debugValue;
}
