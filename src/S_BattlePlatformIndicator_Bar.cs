/*
 * Colors one special-ammo segment, using the hero color given to Initialize when lit and black
 * when not; SetBarActive relies on Awake having cached the renderer.
 */
using UnityEngine;

public class S_BattlePlatformIndicator_Bar : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private Color activeColor;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Initialize(Color activeColor)
    {
        this.activeColor = activeColor;
    }

    public void SetBarActive(bool value)
    {
        if (value)
        {
            spriteRenderer.color = activeColor;
        }
        else
        {
            spriteRenderer.color = Color.black;
        }
    }
}
