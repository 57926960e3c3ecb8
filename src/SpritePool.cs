/*
 * Keeps the palettes and sprites other code reads through the singleton: five ball colors, five
 * background colors, three hit-effect colors, one last-hit color, and sprites that the scene fills
 * in. DGSingleton's lookup finds the SpritePool that Scene.Build adds, so no second one is
 * created.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpritePool : DGSingleton<SpritePool> {
    // Each palette entry holds for COLOR_PER_LEVEL levels, then blends into the next.
    public int COLOR_PER_LEVEL = 10;
    public List<Color> ballColors = new List<Color> {
        new Color(1f, 0.84f, 0.25f), new Color(0.3f, 0.85f, 0.95f), new Color(1f, 0.45f, 0.6f),
        new Color(0.55f, 0.95f, 0.45f), new Color(0.75f, 0.55f, 1f)
    };
    public List<Color> backgroundColors = new List<Color> {
        new Color(0.16f, 0.18f, 0.3f), new Color(0.1f, 0.25f, 0.3f), new Color(0.3f, 0.12f, 0.2f),
        new Color(0.12f, 0.28f, 0.15f), new Color(0.22f, 0.15f, 0.32f)
    };
    public List<Color> hitEffectColors = new List<Color> {
        new Color(1f, 1f, 1f), new Color(1f, 0.9f, 0.4f), new Color(0.5f, 0.9f, 1f)
    };
    public Color lastHitEffectColors = new Color(1f, 0.87f, 0f);

    public List<Sprite> spAwesomes;
    public Sprite spLevelButtonActive;
    public Sprite spLevelButtonInactive;
    public Sprite spGoogleGame;
    public Sprite spAppleGame;
}
