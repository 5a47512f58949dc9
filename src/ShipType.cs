/*
 * Serializable ship settings whose Texture2Sprite getter builds a sprite from shareableShip on
 * first read and caches it for later reads.
 */
using System;
using UnityEngine;

[Serializable]
public class ShipType
{
	public string name;
	public SkinType skinType;
	public SkinCondition skinCondition;
	public SkinPlatform skinPlatform;
	public int limit;
	public double WatchAgainTimeLimit;
	public Sprite shipSprite;
	public Color shipColor;
	public Texture2D shareableShip;
    [Tooltip("Values 1-100")]
    public int Rarirty;


    //technically not multi-threaded, but utilizing coroutines would not
    //be worth the tradeoff.
    private Sprite texture2Sprite;
	public Sprite Texture2Sprite {
		get
		{
			if (texture2Sprite != null)
			{
				return texture2Sprite;
			}

            // With shareableShip null nothing is cached, so this returns null and each later read
            // tries again.
            CreateTexture2Sprites();

            return texture2Sprite;
		}
		set => texture2Sprite = value;
	}
    public void CreateTexture2Sprites()
    {
        if (shareableShip != null)
        {
            // Covers the whole texture with a centred pivot.
            texture2Sprite = Sprite.Create(
                shareableShip,
                new Rect(0, 0, shareableShip.width, shareableShip.height),
                new Vector2(0.5f, 0.5f));
        }
    }
}
