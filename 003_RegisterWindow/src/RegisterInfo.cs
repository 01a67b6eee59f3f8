/*
 * Holds one register's definition and its last value read from the target. RegisterSets keeps a
 * single instance per register id, and every group holding that register shares it. It builds the
 * instance from the server's definition and calls SetValue after each read. Every value text
 * renders the one stored ulong through BaseConverter.
 */
using CCSAdaptor;

namespace RegisterWindow
{
    /// <summary>
    /// A register's definition and its value as last read. Until a read succeeds the value texts
    /// are kUnknown; RecentModified is true when the last read changed the value.
    /// </summary>
    public class RegisterInfo
    {
        /// <summary>
        /// Shown for a register that the selected group's set does not hold.
        /// </summary>
        public const string kBADF00D = "0xBADF00D";
        /// <summary>
        /// The eight-character text that every value property returns before the first SetValue;
        /// FillRow also puts it in the grid rows of such a register.
        /// </summary>
        public const string kUnknown = "????????";

        private string _ID;
        private string _Alias;
        private string _Desc;
        private bool _IsReadable;
        private bool _IsWriteable;
        private int _BitLength;
        private int _BitStartPos;
        private RegisterBitfield[] _Bitfield;
        private ulong _Value = 0;
        private bool _HasValue = false;
        private bool _RecentModified = false;

        public RegisterInfo(string ID, string Alias, string Desc, bool IsReadable, bool IsWriteable,
            int BitLength, int BitStartPos, RegisterBitfield[] Bitfield)
        {
            _ID = ID;
            _Alias = Alias;
            _Desc = Desc;
            _IsReadable = IsReadable;
            _IsWriteable = IsWriteable;
            _BitLength = BitLength;
            _BitStartPos = BitStartPos;
            _Bitfield = Bitfield;
        }

        public string ID { get { return _ID; } }
        public string Alias { get { return _Alias; } }
        public string Desc { get { return _Desc; } }
        public bool IsReadable { get { return _IsReadable; } }
        public bool IsWriteable { get { return _IsWriteable; } }
        public int BitLength { get { return _BitLength; } }
        public int BitStartPos { get { return _BitStartPos; } }
        public RegisterBitfield[] Bitfield { get { return _Bitfield; } }
        public bool RecentModified { get { return _RecentModified; } }

        public int BitfieldCount()
        {
            return _Bitfield.Length;
        }

        /// <summary>
        /// 31 shows as "0x0000001F" here and as "00000001Fh" in TIHexValue.
        /// </summary>
        public string HexValue { get { return _HasValue ? BaseConverter.FromULongToHEXString(_Value) : kUnknown; } }
        public string TIHexValue { get { return _HasValue ? BaseConverter.FromULongToTIHEXString(_Value) : kUnknown; } }
        public string DecValue { get { return _HasValue ? BaseConverter.FromULongToDECString(_Value) : kUnknown; } }
        /// <summary>
        /// 31 shows as "037"; FloatValue takes the low 32 bits, so 0x3F800000 shows as "1.0".
        /// </summary>
        public string OctValue { get { return _HasValue ? BaseConverter.FromULongToOCTString(_Value) : kUnknown; } }
        public string FloatValue { get { return _HasValue ? BaseConverter.FromULongToFLOATString(_Value) : kUnknown; } }

        /// <summary>
        /// Padded with zeros to the register's bit length.
        /// </summary>
        public string BinValue { get { return _HasValue ? BaseConverter.FromULongToBINString(_Value).PadLeft(_BitLength, '0') : kUnknown; } }

        /// <summary>
        /// Used by RegisterSets.FillRow, which masks field bits out of the raw value instead of
        /// parsing the texts.
        /// </summary>
        internal bool HasValue { get { return _HasValue; } }
        internal ulong Value { get { return _Value; } }

        /// <summary>
        /// Called by RegisterSets.ReadRegister with the value the server returns.
        /// </summary>
        internal void SetValue(ulong Value)
        {
            // The first read never counts as a change; reads of 3, 3 and then 7 give false, false
            // and then true.
            _RecentModified = _HasValue && Value != _Value;
            _Value = Value;
            _HasValue = true;
        }
    }
}
