/*
 * Any collider entering this trigger ends the attempt via GameScene.Instance.OnBallExit.
 */
using UnityEngine;

public class OutLine : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D other)
	{
		GameScene.Instance.OnBallExit();
	}
}
