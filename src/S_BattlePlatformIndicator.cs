/*
 * Drives a platform's special-ammo visuals: a per-hero tint on the segment bars and fill image, a
 * light shown while a unit is present, and a glow sprite plus animator state when every segment is
 * lit. OnUnitEnterPlatform loads the hero's color and glow sprite, and SetBarValue animates the
 * fill image. ActiveAnimationCount keeps the animator enabled only while at least one full-ammo
 * animation is counted. Initialize must run first to cache the animator and the original glow
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;
public class S_BattlePlatformIndicator : MonoBehaviour
{
    public SpriteRenderer platformGlow;
    public SpriteRenderer platformLight;

    public S_BattlePlatformIndicator_Bar[] specialAmmoBar;

    public Image fillImage;
    [SerializeField] private int barLerpSpeed = 2;
    [SerializeField] private float barLerpPrecision = 0.01f;
    private Coroutine barLerpRoutine;

    private int _activeAnimCount;

    /// <summary>
    /// Every assignment, including ++ and --, re-evaluates whether the animator should be enabled.
    /// </summary>
    public int ActiveAnimationCount
    {
        get => _activeAnimCount;
        set
        {
            _activeAnimCount = value;
            OnActiveAnimationCountChanged();
        }
    }

    private HeroType heroType;
    private Sprite originSprite;
    private Sprite glowSprite;
    private Animator anim;

    public void Initialize()
    {
        anim = GetComponent<Animator>();
        originSprite = platformGlow.sprite;
        ResetBarValue();
    }

    public void SetBarToValue(int value)
    {
        // Lights segments whose index is below value, e.g. 3 with five segments lights the first
        // three and blacks out the last two.
        for (int i = 0; i < specialAmmoBar.Length; i++)
        {
            if (i < value)
            {
                specialAmmoBar[i].SetBarActive(true);
            }
            else
            {
                specialAmmoBar[i].SetBarActive(false);
            }
        }

        // The animator flag guards against counting the full state twice, keeping
        // ActiveAnimationCount balanced between entering and leaving it.
        if(value == specialAmmoBar.Length)
        {
            if (!anim.GetBool("SpecialAmmoFull"))
            {
                platformGlow.sprite = glowSprite;
                anim.SetBool("SpecialAmmoFull", true);
                ActiveAnimationCount++;
            }
        }
        else
        {
            if (anim.GetBool("SpecialAmmoFull"))
            {
                platformGlow.sprite = originSprite;
                platformGlow.color = Color.white;
                anim.SetBool("SpecialAmmoFull", false);
                ActiveAnimationCount--;
            }
        }
    }

    public void SetBarValue(float value)
    {
        // Stops any running fill animation so two coroutines never pull the fill toward different
        // targets.
        if (barLerpRoutine != null)
            StopCoroutine(barLerpRoutine);

        barLerpRoutine = StartCoroutine(IELerpPlatformBar(value));
    }

    public void ResetBarValue()
    {
        if (fillImage != null)
            fillImage.fillAmount = 0;
    }

    private System.Collections.IEnumerator IELerpPlatformBar(float value)
    {
        // Near-full targets are pushed past 1 so the lerp can reach the loop's cap: with precision
        // 0.01 a target of 1 becomes 1.01 and the bar fills completely instead of stopping at
        // 0.99.
        if (value >= 1 - barLerpPrecision)
            value = 1 + barLerpPrecision;

        // Only raises the fill; a target below the current fill ends the loop at once, leaving
        // lowering to ResetBarValue.
        while (fillImage.fillAmount < Mathf.Min(value - barLerpPrecision, 1f))
        {
            fillImage.fillAmount = Mathf.Lerp(fillImage.fillAmount, value, barLerpSpeed * Time.deltaTime);
            yield return null;
        }
    }

    public void OnUnitEnterPlatform(HeroType heroType)
    {
        Color psColor = platformLight.color;
        // The light is enabled fully transparent.
        psColor.a = 0;
        platformLight.color = psColor;

        platformLight.gameObject.SetActive(true);

        this.heroType = heroType;

        glowSprite = D_AllStaticDatas.GetPlatformGlowSpriteByHeroType(heroType);
        Color color = D_AllStaticDatas.GetColorByHeroType(heroType);

        foreach (S_BattlePlatformIndicator_Bar bar in specialAmmoBar)
        {
            bar.Initialize(color);
        }

        fillImage.color = color;

        ResetBarValue();
    }

    public void OnUnitLeavePlatform()
    {
        platformLight.gameObject.SetActive(false);
        anim.enabled = false;
        platformGlow.sprite = originSprite;
        ResetBarValue();
    }

    public void OnActiveAnimationCountChanged()
    {
        if (_activeAnimCount == 0)
        {
            if(anim.isActiveAndEnabled)
                anim.enabled = false;
        }
        else
        {
            if(!anim.isActiveAndEnabled)
                anim.enabled = true;
        }
    }
}
