/*
 * Spawns a full-screen flash and stuns every unit its trigger touches for a set duration.
 * FlashScreen fades the flash sprite in and back out, then destroys both this object and the
 * flash. The trigger therefore stays live for as long as the fade lasts.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class S_ConObj_StunBomb : S_Consumable
{
    private SpriteRenderer flashRenderer;
    public GameObject flashInst;
    public float flashSpeed;

    private float duration = 5f;

    /// <summary>
    /// Alpha moves from 0 to 1 and then back to 0 at flashSpeed per second. With flashSpeed 2, each
    /// half takes 0.5 seconds. MoveTowards lands exactly on its target, so the inequality loops can
    /// end, but only if flashSpeed is positive.
    /// </summary>
    private IEnumerator FlashScreen()
    {
        Color toColor = flashRenderer.color;
        Color targetColor = Color.white;
        toColor.a = 0;
        flashRenderer.color = toColor;

        while (toColor.a != targetColor.a)
        {
            yield return null;
            toColor.a = Mathf.MoveTowards(toColor.a, targetColor.a, flashSpeed * Time.deltaTime);
            flashRenderer.color = toColor;
        }

        // Only the alpha target changes for the fade-out. The sprite's own RGB values are kept
        // throughout.
        targetColor.a = 0;

        while (toColor.a != targetColor.a)
        {
            yield return null;
            toColor.a = Mathf.MoveTowards(toColor.a, targetColor.a, flashSpeed * Time.deltaTime);
            flashRenderer.color = toColor;
        }

        Destroy(gameObject);
        Destroy(flashRenderer.gameObject);
    }

    private void Start()
    {
        // The flash is a separate instance, so it has to be destroyed explicitly when the fade
        // finishes.
        flashRenderer = Instantiate(flashInst).GetComponent<SpriteRenderer>();
        StartCoroutine(FlashScreen());
        if (Locator.AudioManager != null) Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Item_Flashbang);
    }

    public override void InitializeConsumableObject(params object[] args)
    {
        if (args.Length > 0)
        {
            ConsumableInitInfo cons = (ConsumableInitInfo)args[0];
            // Replaces the default 5-second stun with the card's first variable.
            duration = (float)cons.var1;
        }
    }

    #region Collider Virtuals
    protected override void OnHitBattery(S_BattleBattery battery)
    {
        
    }

    protected override void OnHitBullet(S_UnitBullet bullet)
    {
        
    }

    protected override void OnHitUnit(S_Unit unit)
    {
        // Every unit the trigger touches while the object exists is stunned, so the stun can reach
        // more than one unit.
        unit.StunUnit(true, duration);
    }
    #endregion
}
