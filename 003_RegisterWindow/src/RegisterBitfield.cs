/*
 * Read-only description of one register field. RegisterSets.GetRegister builds it once from the
 * register server's field definition, and it is never changed afterwards.
 */
namespace RegisterWindow
{
    /// <summary>
    /// One field of a register: StartPos counts bits from the least significant one.
    /// </summary>
    public class RegisterBitfield
    {
        private string _Name;
        private string _Desc;
        private bool _Readable;
        private bool _Writeable;
        private int _Length;
        private int _StartPos;
        /// <summary>
        /// Named values of the field: RegisterSets builds them from the definition's flat list, two
        /// entries at a time.
        /// </summary>
        private RegisterBitfieldEnum[] _Enum;

        /// <summary>
        /// StartPos comes before Length, so a field at position 4 with length 3 covers bits 4 to 6,
        /// mask 0x70.
        /// </summary>
        public RegisterBitfield(string Name, string Desc, bool Readable, bool Writeable, int StartPos, int Length, RegisterBitfieldEnum[] Enum)
        {
            _Name = Name;
            _Desc = Desc;
            _Readable = Readable;
            _Writeable = Writeable;
            _StartPos = StartPos;
            _Length = Length;
            _Enum = Enum;
        }

        public string Name { get { return _Name; } }
        public string Desc { get { return _Desc; } }
        public bool Readable { get { return _Readable; } }
        public bool Writeable { get { return _Writeable; } }
        public int Length { get { return _Length; } }
        public int StartPos { get { return _StartPos; } }
        public RegisterBitfieldEnum[] Enum { get { return _Enum; } }
    }
}
