using System;
using System.Collections;
using CCSAdaptor;
using REGISTERWINDOWLib;
using RegisterServerLib;
using SyncfusionEx;

namespace RegisterWindow
{
    /// <summary>
    /// The target's register sets, as its register server gives them, and the user-defined groups
    /// built from their registers. Reads and writes go to the server. A change that the target
    /// announces is read at once for the active set and raises OnRegisterUpdateEvent; while
    /// updates are frozen, or for a register outside the active set, the register is only marked
    /// dirty through the cell callback, to be read when it is shown again.
    /// </summary>
    public class RegisterSets
    {
        public delegate void OnRegisterUpdateHandler(object sender, EventArgs e);
        public event OnRegisterUpdateHandler OnRegisterUpdateEvent;

        private IRegisterServer _Server;
        private IRegisterCellCallback _Callback;
        private ArrayList _RegisterSets = new ArrayList();
        private ArrayList _UserRegisterSets = new ArrayList();
        private Hashtable _Registers = new Hashtable();
        private RegisterSet _ActiveSet = null;
        private TreeGridDataSource _BitfieldDS = null;
        private bool _Frozen = false;
        private int _NextUserGroupID = -1;

        /// <summary>
        /// The server serves the connected target's sets, so the control's target ids are not
        /// needed here.
        /// </summary>
        public RegisterSets(_DRegisterWindow ActiveXCtrl, object RegisterServer, IRegisterCellCallback RegCallback)
        {
            _Server = (IRegisterServer)RegisterServer;
            _Callback = RegCallback;

            for (int i = 0; i < _Server.GetNumOfRegisterSets(); i++)
            {
                RegisterSet set = new RegisterSet(this, _Server.GetRegisterSetName(i), i);
                foreach (string id in _Server.GetRegisterIDs(i))
                {
                    set.Registers.Add(GetRegister(id));
                }
                _RegisterSets.Add(set);
            }
            _Server.RegisterChanged += new RegisterChangedHandler(OnRegisterChanged);
        }

        private RegisterInfo GetRegister(string RegisterID)
        {
            RegisterInfo info = (RegisterInfo)_Registers[RegisterID];
            if (info == null)
            {
                RegisterDefinition definition = _Server.GetRegisterDefinition(RegisterID);
                RegisterBitfield[] fields = new RegisterBitfield[definition.Fields.Count];
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldDefinition field = (FieldDefinition)definition.Fields[i];
                    RegisterBitfieldEnum[] enums = new RegisterBitfieldEnum[field.Enums.Length / 2];
                    for (int j = 0; j < enums.Length; j++)
                    {
                        enums[j] = new RegisterBitfieldEnum(field.Enums[2 * j], field.Enums[2 * j + 1]);
                    }
                    fields[i] = new RegisterBitfield(field.Name, field.Desc, field.Readable, field.Writeable, field.StartPos, field.Length, enums);
                }
                info = new RegisterInfo(definition.ID, definition.Alias, definition.Desc, definition.Readable,
                    definition.Writeable, definition.BitLength, definition.BitStartPos, fields);
                _Registers[RegisterID] = info;
            }
            return info;
        }

        public int GetNumOfRegisterSet()
        {
            return _RegisterSets.Count;
        }

        public bool GetRegisterSetName(int Index, out string Name)
        {
            RegisterSet set = null;
            bool found = GetRegisterSet(Index, out set);
            Name = found ? set.GroupName : null;
            return found;
        }

        public bool GetRegisterSet(int Index, out RegisterSet RegSet)
        {
            RegSet = (Index >= 0 && Index < _RegisterSets.Count) ? (RegisterSet)_RegisterSets[Index] : null;
            return RegSet != null;
        }

        /// <summary>
        /// Finds a target set or a user-defined group by name; RegSet is left as it was when
        /// there is none.
        /// </summary>
        public bool GetRegisterSet(string Name, ref RegisterSet RegSet)
        {
            RegisterSet set = FindSet(_RegisterSets, Name);
            if (set == null)
            {
                set = FindSet(_UserRegisterSets, Name);
            }
            if (set != null)
            {
                RegSet = set;
            }
            return set != null;
        }

        /// <summary>
        /// True for a register set of the target; user-defined groups are not counted.
        /// </summary>
        public bool IsValidRegisterSet(string Name)
        {
            return FindSet(_RegisterSets, Name) != null;
        }

        private RegisterSet FindSet(ArrayList Sets, string Name)
        {
            foreach (RegisterSet set in Sets)
            {
                if (set.GroupName == Name)
                {
                    return set;
                }
            }
            return null;
        }

        /// <summary>
        /// A copy of the list of user-defined groups, so a caller may remove groups while it walks
        /// it.
        /// </summary>
        public ArrayList UserRegisterSets
        {
            get { return new ArrayList(_UserRegisterSets); }
        }

        /// <summary>
        /// A group's name is neither blank nor one that a set or group already has.
        /// </summary>
        private bool IsFreeGroupName(string GroupName)
        {
            RegisterSet existing = null;
            return GroupName.Trim().Length > 0 && !GetRegisterSet(GroupName, ref existing);
        }

        public bool CreateUserDefRegGroup(string GroupName, ref RegisterSet RegSet)
        {
            if (!IsFreeGroupName(GroupName))
            {
                return false;
            }
            RegSet = new RegisterSet(this, GroupName, _NextUserGroupID--);
            _UserRegisterSets.Add(RegSet);
            return true;
        }

        /// <summary>
        /// Adds a register of the target's sets at the end of the group; refused when the group or
        /// the register is unknown, or the group holds it already.
        /// </summary>
        public bool AddRegToUserDefRegGroup(string GroupName, string RegisterID)
        {
            RegisterSet set = FindSet(_UserRegisterSets, GroupName);
            if (set == null || !_Registers.Contains(RegisterID) || set.IsValidRegister(RegisterID))
            {
                return false;
            }
            set.Registers.Add(_Registers[RegisterID]);
            return true;
        }

        public bool RemoveUserDefRegFromGroup(string GroupName, string RegisterID)
        {
            RegisterSet set = FindSet(_UserRegisterSets, GroupName);
            RegisterInfo info = null;
            if (set == null || !set.GetRegisterInfo(RegisterID, ref info))
            {
                return false;
            }
            set.Registers.Remove(info);
            return true;
        }

        public bool RemoveUserDefRegGroup(string GroupName)
        {
            RegisterSet set = FindSet(_UserRegisterSets, GroupName);
            if (set == null)
            {
                return false;
            }
            _UserRegisterSets.Remove(set);
            return true;
        }

        public bool RenameUserDefRegGroup(string OldGroupName, string NewGroupName)
        {
            RegisterSet set = FindSet(_UserRegisterSets, OldGroupName);
            if (set == null || !IsFreeGroupName(NewGroupName))
            {
                return false;
            }
            set.GroupName = NewGroupName;
            return true;
        }

        public void SetActiveRegisterset(RegisterSet RegSet)
        {
            _ActiveSet = RegSet;
        }

        public void FreezeUpdate(bool Freeze)
        {
            _Frozen = Freeze;
        }

        /// <summary>
        /// Fills the value texts of every row, shown or not, from the registers' last read values;
        /// a field row gets its bits of the register value. The data source is kept, and the rows
        /// of a register are filled again whenever it is read.
        /// </summary>
        public void InitBitfieldDS(ref TreeGridDataSource BitfieldDS)
        {
            _BitfieldDS = BitfieldDS;
            foreach (GridItem item in _BitfieldDS.Items)
            {
                FillRow(item);
            }
        }

        private void FillRow(GridItem Item)
        {
            GridItem registerItem = (Item.ParentItem != null) ? Item.ParentItem : Item;
            RegisterInfo info = (RegisterInfo)_Registers[registerItem.Label];
            if (info == null)
            {
                return;
            }

            if (!info.HasValue)
            {
                Item.HexValue = Item.TIHexValue = Item.DecValue = Item.OctValue = Item.BinValue = Item.FloatValue = RegisterInfo.kUnknown;
                return;
            }

            ulong value = info.Value;
            if (Item.ParentItem != null)
            {
                ulong mask = (Item.BitLength >= 64) ? ulong.MaxValue : (1UL << Item.BitLength) - 1;
                value = (value >> Item.BitStartPos) & mask;
            }
            Item.HexValue = BaseConverter.FromULongToHEXString(value);
            Item.TIHexValue = BaseConverter.FromULongToTIHEXString(value);
            Item.DecValue = BaseConverter.FromULongToDECString(value);
            Item.OctValue = BaseConverter.FromULongToOCTString(value);
            Item.BinValue = (Item.ParentItem != null) ? BaseConverter.FromULongToBINString(value) : info.BinValue;
            Item.FloatValue = BaseConverter.FromULongToFLOATString(value);
        }

        /// <summary>
        /// A register that cannot be read keeps its unknown value.
        /// </summary>
        internal void ReadRegister(RegisterInfo Info)
        {
            if (!Info.IsReadable)
            {
                return;
            }
            Info.SetValue(_Server.ReadRegister(Info.ID));
            if (_BitfieldDS != null)
            {
                foreach (GridItem item in _BitfieldDS.Items)
                {
                    if (item.Label == Info.ID || (item.ParentItem != null && item.ParentItem.Label == Info.ID))
                    {
                        FillRow(item);
                    }
                }
            }
        }

        internal void WriteRegister(RegisterInfo Info, ulong Value)
        {
            _Server.WriteRegister(Info.ID, Value);
        }

        private void OnRegisterChanged(string RegisterID)
        {
            RegisterInfo info = (RegisterInfo)_Registers[RegisterID];
            if (info == null)
            {
                return;
            }
            if (_Frozen || _ActiveSet == null || !_ActiveSet.IsValidRegister(RegisterID))
            {
                _Callback.setRegisterDirty(RegisterID, true);
                return;
            }
            ReadRegister(info);
            if (OnRegisterUpdateEvent != null)
            {
                OnRegisterUpdateEvent(this, EventArgs.Empty);
            }
        }
    }
}
