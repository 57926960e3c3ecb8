/*
 * Holds the prefabs the game instantiates, as wired by the scene, and maps a level number onto the
 * level prefabs by wrapping around the list. With three level prefabs, levels 1, 4 and 7 all give
 * the first, since (7 - 1) % 3 = 0. It expects a level of 1 or more and a non-empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool : MonoBehaviour {
    public List<GameObject> PREFAB_LEVELS;
    public GameObject PREFAB_BALL;
    public GameObject PREFAB_BALL_REFRESH;
    public GameObject PREFAB_LAST_HIT;
    public GameObject PREFAB_WARP;
    public GameObject PREFAB_WARP_AWESOME;
    public GameObject PREFAB_TUTORIAL_1;
    public GameObject PREFAB_TUTORIAL_3;
    public GameObject PREFAB_TUTORIAL_5;
    public GameObject PREFAB_POPUP_EXIT;
    public GameObject PREFAB_POPUP_LEVEL_MAP;
    public GameObject PREFAB_POPUP_SHOP;
    public GameObject PREFAB_POPUP_SETTING;
    public GameObject PREFAB_POPUP_CROSS_ADS;
    public GameObject PREFAB_POPUP_REVIEW;
    public GameObject PREFAB_POPUP_ADS_PROMO;
    public GameObject PREFAB_POPUP_IXRERA;
    public GameObject PREFAB_POPUP_SUPPORTERS;

    /// <summary>
    /// Levels count from 1. The saved level may pass the last prefab, so the list starts again.
    /// </summary>
    public GameObject GetLevelPrefab(int level) {
        return PREFAB_LEVELS[(level - 1) % PREFAB_LEVELS.Count];
    }
}
