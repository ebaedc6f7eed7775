/*
 * Plays the death sound and moves this bubble up to the dead unit's grandparent. It then shows the
 * unit's popup sprite.
 */
using UnityEngine;

public class S_HeroDeath : MonoBehaviour
{
    public Sprite heroSprite;

    public void AssignDeathBubble(S_Unit unit)
    {
        if (Locator.AudioManager != null)
        {
            Locator.AudioManager.PlaySound(GameDefine.AudioDefine.SFX_Death);
        }

        HeroId tempHeroId = unit.heroId;
        // Keeping the world position leaves the bubble where the unit was; the unit must have both
        // a parent and a grandparent.
        transform.SetParent(unit.transform.parent.transform.parent, true);
        heroSprite = unit.heroPopupSprite;
        GetComponentInChildren<SpriteRenderer>().sprite = heroSprite;
    }
}
