using System.Collections;
using System.Collections.Specialized;

namespace SyncfusionEx
{
    /// <summary>
    /// Rows of the bitfield tree, each register followed by its fields. The indexer and the row
    /// numbers of the public members count visible rows from 0: every register, and the fields of
    /// an expanded register. A row number outside the visible rows gives null (IsParent: false).
    /// </summary>
    public class TreeGridDataSource
    {
        /// <summary>
        /// A row as InitBitfieldDS describes it; a register with fields starts collapsed.
        /// </summary>
        public class ItemType : GridItem
        {
            public ItemType(bool IsParent, bool HasChildren, string Label, string Alias, string Description,
                bool Readable, bool Writeable, int BitLength, int BitStartPos, string CellType,
                StringCollection ChoiceList, string Hex, string TIHex, string Dec, string Oct, string Bin)
            {
                _IndentLevel = IsParent ? 0 : 1;
                _ExpandState = HasChildren ? Collapsed : -1;
                _Label = Label;
                _Alias = Alias;
                _Description = Description;
                _Readable = Readable;
                _Writeable = Writeable;
                _BitLength = BitLength;
                _BitStartPos = BitStartPos;
                _CellType = CellType;
                _ChoiceList = ChoiceList;
                _HexValue = Hex;
                _TIHexValue = TIHex;
                _DecValue = Dec;
                _OctValue = Oct;
                _BinValue = Bin;
            }
        }

        private ArrayList _Items;
        private ArrayList _VisibleItems = new ArrayList();

        public TreeGridDataSource(ArrayList Items)
        {
            _Items = new ArrayList(Items);
            GridItem parent = null;
            foreach (GridItem item in _Items)
            {
                if (item.IndentLevel == 0)
                {
                    parent = item;
                }
                else
                {
                    item.ParentItem = parent;
                }
            }
            RecalculateData();
        }

        /// <summary>
        /// All rows, visible or not, for RegisterSets to fill in their values.
        /// </summary>
        internal ArrayList Items
        {
            get { return _Items; }
        }

        public GridItem this[int Row]
        {
            get { return (Row >= 0 && Row < _VisibleItems.Count) ? (GridItem)_VisibleItems[Row] : null; }
        }

        public int VisibleRowCount
        {
            get { return _VisibleItems.Count; }
        }

        /// <summary>
        /// A name column and a value column.
        /// </summary>
        public int VisibleColCount
        {
            get { return 2; }
        }

        public bool IsParent(int Row)
        {
            return this[Row] != null && this[Row].ParentItem == null;
        }

        public string GetParentLabel(int Row)
        {
            GridItem item = this[Row];
            if (item == null)
            {
                return "";
            }
            return (item.ParentItem != null) ? item.ParentItem.Label : item.Label;
        }

        public void CollapseAll()
        {
            foreach (GridItem item in _Items)
            {
                if (item.ExpandState == GridItem.Expanded)
                {
                    item.ExpandState = GridItem.Collapsed;
                }
            }
            RecalculateData();
        }

        /// <summary>
        /// Moves the row FromRow, with its fields if it is a register, after the row ToRow and its
        /// fields when moving down, or before ToRow when moving up.
        /// </summary>
        public void MoveVisibleItem(int FromRow, int ToRow)
        {
            GridItem source = this[FromRow];
            GridItem target = this[ToRow];
            if (source == null || target == null || source == target)
            {
                return;
            }

            ArrayList moved = new ArrayList();
            foreach (GridItem item in _Items)
            {
                if (item == source || item.ParentItem == source)
                {
                    moved.Add(item);
                }
            }
            foreach (GridItem item in moved)
            {
                _Items.Remove(item);
            }

            int index = _Items.IndexOf(target);
            if (FromRow < ToRow)
            {
                index++;
                while (index < _Items.Count && ((GridItem)_Items[index]).ParentItem == target)
                {
                    index++;
                }
            }
            _Items.InsertRange(index, moved);
            RecalculateData();
        }

        /// <summary>
        /// Makes the visible rows follow the rows' ExpandState.
        /// </summary>
        public void RecalculateData()
        {
            _VisibleItems.Clear();
            foreach (GridItem item in _Items)
            {
                if (item.ParentItem == null || item.ParentItem.ExpandState == GridItem.Expanded)
                {
                    _VisibleItems.Add(item);
                }
            }
        }
    }
}
