/*
 * Holds one level's blocks and ball start point and animates the blocks in and out. Awake collects
 * the child Block components and the Ball Pivot child, then hides the level so GameScene can
 * activate it in StartGame.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Level : MonoBehaviour
{
    [HideInInspector] public List<Block> blocks;
    public Block hint;
    [HideInInspector] public Transform ballPivot;
    private bool isTestLevel = false;

    void Awake()
    {
        blocks.Clear();
        blocks.AddRange(GetComponentsInChildren<Block>());
        ballPivot = transform.Find("Ball Pivot");
        if (!isTestLevel) {
            gameObject.SetActive(false);
        }
    }

	// Use this for initialization
    void Start ()
    {
		
    }

    /// <summary>
    /// Pops each block from zero to its authored scale, with a random 0.3–0.6 s duration per block;
    /// test levels appear without it.
    /// </summary>
    public void Show()
    {
        if (isTestLevel == false) {
            for (int i = 0; i < blocks.Count; i++) {
                Vector3 targetScale = blocks[i].transform.localScale;
                blocks[i].transform.localScale = new Vector3(0, 0, 1);
                blocks[i].transform.DOScale(targetScale, Random.Range(0.3f, 0.6f)).SetEase(Ease.OutBack);
            }
        }
    }

    public void Hide()
    {
        for (int i = 0; i < blocks.Count; i++) {
            blocks[i].transform.DOScale(0f, Random.Range(0.3f, 0.6f)).SetEase(Ease.InBack);
        }
    }

    public void SetTestLevel()
    {
        isTestLevel = true;
    }
}
