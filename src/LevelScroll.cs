/*
 * Fills a recycling grid with level buttons. Each OnEnable rebuilds the list 1..LEVEL_MAX and
 * scrolls near the last cleared level. The adapter hands each shown or recycled cell its level
 * number through LevelButton.Build.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

using frame8.Logic.Misc.Visual.UI;
using frame8.Logic.Misc.Visual.UI.MyScrollRect;
using frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter;
using frame8.ScrollRectItemsAdapter.Util.GridView;
using UnityEngine.UI;
using frame8.ScrollRectItemsAdapter;

public class LevelScroll : MonoBehaviour {
    public GridParams _params;

    public MyGridAdapter gridAdapter;
    /// <summary>
    /// Grid adapter backed by rowList, where item index i holds level i + 1. Every mutator resets
    /// the item count to the list length, so the grid never indexes past the list.
    /// </summary>
    public class MyGridAdapter : GridAdapter<GridParams, ItemViewHolder> {

        private Vector2 rowSize;
        private List<int> rowList = new List<int>();
        public int lastClear;

        public MyGridAdapter(GridParams parms) {
            rowSize = new Vector2(parms.cellPrefab.rect.width, parms.cellPrefab.rect.height);
            Init(parms);
        }

        /// <summary>
        /// Runs for each cell the grid shows or reuses; cells without a LevelButton are left
        /// untouched.
        /// </summary>
        protected override void UpdateCellViewsHolder(ItemViewHolder newOrRecycled) {
            var levelButton = newOrRecycled.root.GetComponent<LevelButton>();
            if (levelButton != null) {
                levelButton.Build(rowList[newOrRecycled.itemIndex], lastClear);
            }
        }

        public void Add(int newModel) {
            rowList.Add(newModel);
            ChangeItemCountTo(rowList.Count);
        }
        public void AddRange(IEnumerable<int> newModels) {
            rowList.AddRange(newModels);
            ChangeItemCountTo(rowList.Count);
        }
        public void Clear() {
            rowList.Clear();
            ChangeItemCountTo(rowList.Count);
        }
    }
    /// <summary>
    /// The adapter is created in Awake so it exists before the first OnEnable uses it.
    /// </summary>
    void Awake() {
        gridAdapter = new MyGridAdapter(_params);
    }

    private void OnEnable() {
        // Clamped so that a player past the last level still targets a valid cell.
        gridAdapter.lastClear = Mathf.Min(DGSingleton<GameData>.Instance.Level, Define.LEVEL_MAX);
        gridAdapter.Clear();
        var rowList = new List<int>();
        for (int i = 1; i <= Define.LEVEL_MAX; i++) {
            rowList.Add(i);
        }
        gridAdapter.AddRange(rowList);
        gridAdapter.ChangeItemCountTo(rowList.Count);
        // Example: lastClear 37 gives 37 / 5 = 7 in integer division, minus 4 is 3, so the grid
        // scrolls to item 3. Any value below 25 clamps to item 0.
        gridAdapter.ScrollTo(Mathf.Max(0, gridAdapter.lastClear / 5 - 4), 0, 0);
    }

    #region ItemViewHolder
    public sealed class ItemViewHolder : CellViewsHolder {
        public override void CollectViews() {
            base.CollectViews();
        }

        /// <summary>
        /// Cell views live under a child named "Views" of the cell root.
        /// </summary>
        protected override RectTransform GetViews() {
            return root.Find("Views") as RectTransform;
        }
    }
    #endregion
}
