/*
 * Shows a tile in one of several colors by swapping the sprite on its child named tile, looking
 * sprites up by color in a map built once in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class S_Tile_Colored : MonoBehaviour {

    public ColorSprite[] colorSprites;
    private Dictionary<ColorType, Sprite> colorSpriteDict;
    private SpriteRenderer sprite;

    public ColorType color;

    public ColorType Color
    {
        get { return color; }
        set { SetColor(value); }
    }

    public int NumColors
    {
        get { return colorSprites.Length; }
    }

    void Awake()
    {
        sprite = transform.Find("tile").GetComponent<SpriteRenderer>();

        colorSpriteDict = new Dictionary<ColorType, Sprite>();

        for (int i = 0; i < colorSprites.Length; ++i)
        {
            // Duplicate colors keep the first sprite listed.
            if (!colorSpriteDict.ContainsKey(colorSprites[i].color))
            {
                colorSpriteDict.Add(colorSprites[i].color, colorSprites[i].sprite);
            }
        }
    }

    public void SetColor(ColorType newColor)
    {
        color = newColor;

        // A color with no sprite is still stored, and the old sprite stays visible.
        if (colorSpriteDict.ContainsKey(newColor))
        {
            sprite.sprite = colorSpriteDict[newColor];
        }
    }
}
