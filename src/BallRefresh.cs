/*
 * Colours the outline and circle images at start from the current level.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallRefresh : MonoBehaviour {

	public Image imgOutLine;
	public Image imgCircle;

	// Use this for initialization
	void Start () {
		// Blends a palette colour toward the next one, wrapping at the end; with COLOR_PER_LEVEL
		// 5, level 7 sits 40% of the way from colour 1 to colour 2.
		Color resultColor = Color.Lerp(
			SpritePool.Instance.ballColors[
					GameData.Instance.currentLevel / SpritePool.Instance.COLOR_PER_LEVEL % SpritePool.Instance.ballColors.Count],
			SpritePool.Instance.ballColors[
					(GameData.Instance.currentLevel / SpritePool.Instance.COLOR_PER_LEVEL + 1) % SpritePool.Instance.ballColors.Count],
			((float)(GameData.Instance.currentLevel % SpritePool.Instance.COLOR_PER_LEVEL) / SpritePool.Instance.COLOR_PER_LEVEL)
		);
		imgOutLine.color = resultColor;
		imgCircle.color = resultColor;
	}

}
