/*
 * Serializable pairing of a ColorType value with a Sprite.
 */
using System;
using UnityEngine;

[Serializable]
public struct ColorSprite
{
    public ColorType color;
    public Sprite sprite;
}
