// Stand-in for the target's register server (the host side, not rebuilt). Its caller defines
// the register sets, their registers, fields and enum values; values are kept per register,
// read and written, and a change made on the target side is announced by RegisterChanged.
using System;
using System.Collections;

namespace RegisterServerLib
{
    public delegate void RegisterChangedHandler(string RegisterID);

    /// <summary>
    /// The register server as the register window uses it: the target's register sets, each
    /// register's definition, and its value.
    /// </summary>
    public interface IRegisterServer
    {
        int GetNumOfRegisterSets();
        string GetRegisterSetName(int Index);
        string[] GetRegisterIDs(int Index);
        RegisterDefinition GetRegisterDefinition(string RegisterID);
        ulong ReadRegister(string RegisterID);
        void WriteRegister(string RegisterID, ulong Value);
        event RegisterChangedHandler RegisterChanged;
    }

    public class RegisterDefinition
    {
        public string ID;
        public string Alias;
        public string Desc;
        public bool Readable = true;
        public bool Writeable = true;
        public int BitLength = 32;
        public int BitStartPos = 0;
        public ArrayList Fields = new ArrayList();

        /// <summary>
        /// Enums come as name and value pairs: "USER", "0", "KERNEL", "1".
        /// </summary>
        public FieldDefinition AddField(string Name, string Desc, int StartPos, int Length, params string[] Enums)
        {
            FieldDefinition field = new FieldDefinition();
            field.Name = Name;
            field.Desc = Desc;
            field.StartPos = StartPos;
            field.Length = Length;
            field.Enums = Enums;
            Fields.Add(field);
            return field;
        }
    }

    public class FieldDefinition
    {
        public string Name;
        public string Desc;
        public bool Readable = true;
        public bool Writeable = true;
        public int StartPos;
        public int Length;
        public string[] Enums;
    }
}

namespace Stubs
{
    using RegisterServerLib;

    public class RegisterServer : IRegisterServer
    {
        private ArrayList _SetNames = new ArrayList();
        private ArrayList _SetRegisters = new ArrayList();
        private Hashtable _Definitions = new Hashtable();
        private Hashtable _Values = new Hashtable();

        public event RegisterChangedHandler RegisterChanged;

        public void AddRegisterSet(string Name, params string[] RegisterIDs)
        {
            _SetNames.Add(Name);
            _SetRegisters.Add(RegisterIDs);
        }

        public RegisterDefinition DefineRegister(string ID, string Alias, string Desc, int BitLength, ulong Value)
        {
            RegisterDefinition definition = new RegisterDefinition();
            definition.ID = ID;
            definition.Alias = Alias;
            definition.Desc = Desc;
            definition.BitLength = BitLength;
            _Definitions[ID] = definition;
            _Values[ID] = Value;
            return definition;
        }

        /// <summary>
        /// A change made by the target itself: the value is kept and announced.
        /// </summary>
        public void ChangeOnTarget(string RegisterID, ulong Value)
        {
            _Values[RegisterID] = Value;
            if (RegisterChanged != null)
            {
                RegisterChanged(RegisterID);
            }
        }

        public int GetNumOfRegisterSets() { return _SetNames.Count; }
        public string GetRegisterSetName(int Index) { return (string)_SetNames[Index]; }
        public string[] GetRegisterIDs(int Index) { return (string[])_SetRegisters[Index]; }
        public RegisterDefinition GetRegisterDefinition(string RegisterID) { return (RegisterDefinition)_Definitions[RegisterID]; }

        public ulong ReadRegister(string RegisterID)
        {
            if (!GetRegisterDefinition(RegisterID).Readable)
            {
                throw new InvalidOperationException(RegisterID + " is not readable.");
            }
            return (ulong)_Values[RegisterID];
        }

        public void WriteRegister(string RegisterID, ulong Value)
        {
            RegisterDefinition definition = GetRegisterDefinition(RegisterID);
            if (!definition.Writeable)
            {
                throw new InvalidOperationException(RegisterID + " is not writeable.");
            }
            if (definition.BitLength < 64 && (Value >> definition.BitLength) != 0)
            {
                throw new ArgumentException("Value does not fit " + RegisterID + ".");
            }
            _Values[RegisterID] = Value;
        }
    }
}
