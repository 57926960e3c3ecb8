// Stand-in for the Optimized ScrollView Adapter's grid (the frame8 namespaces): a cell per item,
// instantiated from the cell prefab under the grid's content and handed to UpdateCellViewsHolder.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace frame8.Logic.Misc.Visual.UI {
}

namespace frame8.Logic.Misc.Visual.UI.MyScrollRect {
}

namespace frame8.Logic.Misc.Visual.UI.ScrollRectItemsAdapter {
}

namespace frame8.ScrollRectItemsAdapter {
}

namespace frame8.ScrollRectItemsAdapter.Util.GridView {
    [Serializable]
    public class GridParams {
        public RectTransform cellPrefab;
        public RectTransform content;
    }

    public abstract class CellViewsHolder {
        public RectTransform root;
        public RectTransform views;
        public int itemIndex;

        public virtual void CollectViews() {
            views = GetViews();
        }

        protected virtual RectTransform GetViews() {
            return root;
        }
    }

    public abstract class GridAdapter<TParams, TCellVH> where TParams : GridParams where TCellVH : CellViewsHolder, new() {
        TParams parameters;
        readonly List<TCellVH> cells = new List<TCellVH>();

        public void Init(TParams parms) {
            parameters = parms;
        }

        public void ChangeItemCountTo(int count) {
            while (cells.Count > count) {
                UnityEngine.Object.Destroy(cells[cells.Count - 1].root.gameObject);
                cells.RemoveAt(cells.Count - 1);
            }
            while (cells.Count < count) {
                // One cell is created for every item, and every cell is refreshed on each call;
                // the library's adapter creates cells only for the visible items and recycles
                // them.
                GameObject cell = UnityEngine.Object.Instantiate(parameters.cellPrefab.gameObject, parameters.content);
                cell.SetActive(true);
                var holder = new TCellVH { root = (RectTransform)cell.transform, itemIndex = cells.Count };
                holder.CollectViews();
                cells.Add(holder);
            }
            cells.ForEach(UpdateCellViewsHolder);
        }

        // Scrolls the content down by itemIndex cell heights.
        public void ScrollTo(int itemIndex, float normalizedOffsetFromViewportStart, float normalizedPositionOfItemPivotToUse) {
            // Both normalized arguments are ignored.
            parameters.content.anchoredPosition = new Vector2(0, itemIndex * parameters.cellPrefab.rect.height);
        }

        protected abstract void UpdateCellViewsHolder(TCellVH newOrRecycled);
    }
}
