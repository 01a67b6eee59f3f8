/*
 * A plain row holder whose descriptive fields can only be set from a derived class.
 * TreeGridDataSource.ItemType fills them in its constructor. The parent link, the expand state and
 * the value strings keep public setters, so a data source can link fields to their register,
 * expand or collapse rows and refresh values after construction.
 */
using System.Collections.Specialized;

namespace SyncfusionEx
{
    /// <summary>
    /// One row of the bitfield tree: a register (IndentLevel 0) or one of its fields (IndentLevel
    /// 1, with the register as ParentItem). ExpandState is the row's image index: -1 for a row
    /// without fields, Collapsed or Expanded for a register with fields.
    /// </summary>
    public class GridItem
    {
        /// <summary>
        /// TreeGridDataSource.RecalculateData shows a field row only when its register's
        /// ExpandState equals Expanded. Collapsed and -1 both hide the fields.
        /// </summary>
        public const int Collapsed = 0;
        public const int Expanded = 1;

        /// <summary>
        /// Null marks a register row. TreeGridDataSource.IsParent tests this link, not IndentLevel.
        /// Its constructor sets the link on each IndentLevel 1 row to the nearest IndentLevel 0 row
        /// before it.
        /// </summary>
        protected GridItem _ParentItem = null;
        protected string _Label = "";
        protected string _Alias = "";
        protected string _Description = "";
        protected bool _Readable = false;
        protected bool _Writeable = false;
        protected int _IndentLevel = 0;
        protected int _ExpandState = -1;
        protected string _CellType = "TextBox";
        /// <summary>
        /// Null means the row has no list of choices. Callers test for null before listing them.
        /// </summary>
        protected StringCollection _ChoiceList = null;
        protected int _BitLength = 0;
        protected int _BitStartPos = 0;
        /// <summary>
        /// The value strings are stored independently. Setting one does not recompute the others,
        /// so whoever updates a value must set each form that should be shown.
        /// </summary>
        protected string _HexValue = "";
        protected string _TIHexValue = "";
        protected string _DecValue = "";
        protected string _OctValue = "";
        protected string _BinValue = "";
        protected string _FloatValue = "";

        public GridItem ParentItem
        {
            get { return _ParentItem; }
            set { _ParentItem = value; }
        }

        public string Label { get { return _Label; } }
        public string Alias { get { return _Alias; } }
        public string Description { get { return _Description; } }
        public bool Readable { get { return _Readable; } }
        public bool Writeable { get { return _Writeable; } }
        public int IndentLevel { get { return _IndentLevel; } }
        public string CellType { get { return _CellType; } }
        public StringCollection ChoiceList { get { return _ChoiceList; } }
        public int BitLength { get { return _BitLength; } }
        public int BitStartPos { get { return _BitStartPos; } }

        /// <summary>
        /// Setting this does not change which rows are visible until
        /// TreeGridDataSource.RecalculateData runs again.
        /// </summary>
        public int ExpandState
        {
            get { return _ExpandState; }
            set { _ExpandState = value; }
        }

        public string HexValue
        {
            get { return _HexValue; }
            set { _HexValue = value; }
        }

        public string TIHexValue
        {
            get { return _TIHexValue; }
            set { _TIHexValue = value; }
        }

        public string DecValue
        {
            get { return _DecValue; }
            set { _DecValue = value; }
        }

        public string OctValue
        {
            get { return _OctValue; }
            set { _OctValue = value; }
        }

        public string BinValue
        {
            get { return _BinValue; }
            set { _BinValue = value; }
        }

        public string FloatValue
        {
            get { return _FloatValue; }
            set { _FloatValue = value; }
        }
    }
}
