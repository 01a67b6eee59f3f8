using System.Collections;

namespace RegisterWindow
{
    /// <summary>
    /// A group of registers: one of the target's register sets (GroupID from 0), or a
    /// user-defined group (negative GroupID). Groups share the RegisterInfo of a register, so a
    /// value read through one shows in all.
    /// </summary>
    public class RegisterSet
    {
        private RegisterSets _Owner;
        private string _GroupName;
        private int _GroupID;
        private ArrayList _Registers = new ArrayList();

        internal RegisterSet(RegisterSets Owner, string GroupName, int GroupID)
        {
            _Owner = Owner;
            _GroupName = GroupName;
            _GroupID = GroupID;
        }

        public string GroupName
        {
            get { return _GroupName; }
            // Only RegisterSets renames a user-defined group.
            internal set { _GroupName = value; }
        }

        public int GroupID
        {
            get { return _GroupID; }
        }

        internal ArrayList Registers
        {
            get { return _Registers; }
        }

        public int GetNumOfRegisters()
        {
            return _Registers.Count;
        }

        public bool GetRegisterID(int Index, out string RegisterID)
        {
            RegisterID = null;
            if (Index < 0 || Index >= _Registers.Count)
            {
                return false;
            }
            RegisterID = ((RegisterInfo)_Registers[Index]).ID;
            return true;
        }

        public bool IsValidRegister(string RegisterID)
        {
            RegisterInfo info = null;
            return GetRegisterInfo(RegisterID, ref info);
        }

        /// <summary>
        /// Leaves RegInfo as it was when the group has no register with that id.
        /// </summary>
        public bool GetRegisterInfo(string RegisterID, ref RegisterInfo RegInfo)
        {
            foreach (RegisterInfo info in _Registers)
            {
                if (info.ID == RegisterID)
                {
                    RegInfo = info;
                    return true;
                }
            }
            return false;
        }

        public void ReadRegister(string RegisterID)
        {
            RegisterInfo info = null;
            if (GetRegisterInfo(RegisterID, ref info))
            {
                _Owner.ReadRegister(info);
            }
        }

        /// <summary>
        /// Writes the value, in any text that BaseConverter.FromStringToULong reads, to the target;
        /// the register shows it after its next read. Throws when the register is not in the group
        /// or the target refuses the value.
        /// </summary>
        public void WriteRegister(string RegisterName, string Value)
        {
            RegisterInfo info = null;
            if (!GetRegisterInfo(RegisterName, ref info))
            {
                throw new System.ArgumentException("Unknown register " + RegisterName + ".");
            }
            _Owner.WriteRegister(info, CCSAdaptor.BaseConverter.FromStringToULong(Value));
        }
    }
}
