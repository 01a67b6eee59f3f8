/*
 * Backs the register window's two grids for one selected configuration node. The first is a paged
 * grid of register names and values; the second is a tree of registers, each followed by its
 * bitfields. A RegisterSets object reads and writes the target registers, and an XMLCoWorker
 * stores group membership, register order per node and column widths. OnCfgTreeSelectChanged must
 * run before the cell callbacks, because it sets ConfigurationName and RegisterSet, rereads
 * visible registers, rebuilds BitfieldDataSource and computes the layout fields that map a 1-based
 * (row, column) cell to a register position. The group-editing helpers keep user-defined groups
 * the same in XMLCoWorker and RegisterSets, and update events from RegisterSets are raised again
 * to this object's subscribers.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using REGISTERWINDOWLib;
using SyncfusionEx;
using CCSAdaptor;

namespace RegisterWindow
{
    //*********************************************************************
    // Register Window Start
    // Registers & Bitfields
    //*********************************************************************
    public class ConfigurationManager
    {
        /// <summary>
        /// The XML side holds group membership, register order for each node path and the stored
        /// column widths that drive layout. It stays null when the constructor fails early, which
        /// SaveConfiguration, GetChildNodes and ReCalculateRegisterArea test for before using it.
        /// </summary>
        private XMLCoWorker xmlCoWorker = null;
        /// <summary>
        /// Owns the register sets and the user-defined groups. Register reads and writes go through
        /// the sets it returns, and its update event is forwarded through OnRegisterUpdateEvent.
        /// </summary>
        private RegisterSets myRegisterSets = null;
        /// <summary>
        /// Set of the currently selected node, filled by GetRegisterSet in OnCfgTreeSelectChanged.
        /// Most grid callbacks use it without a null test, so a node must be selected before they
        /// are called.
        /// </summary>
        private RegisterSet RegisterSet = null;

        /// <summary>
        /// Node path last passed to OnCfgTreeSelectChanged, and the key for every XMLCoWorker
        /// lookup of names, order and widths. It is assigned before the set lookup, so after an
        /// ArgumentException it still holds the rejected path.
        /// </summary>
        private string ConfigurationName = "";
        /// <summary>
        /// Current radix for value text. The getters read it through DisplayRadix, and
        /// GetRegisterLength reads the field directly, so both see the same value.
        /// </summary>
        private CCSAdaptor.RegisterWindowEnum.DisplayRadix Radix = CCSAdaptor.RegisterWindowEnum.DisplayRadix.HEX;
        /// <summary>
        /// Flat list of register parent rows, each followed by its bitfield child rows.
        /// InitBitfieldDS rebuilds it on every selection. Most bitfield methods index it with Row
        /// as given, while the two tree-reorder methods subtract one first.
        /// </summary>
        private SyncfusionEx.TreeGridDataSource BitfieldDataSource = null;
        
        /// <summary>
        /// Supplies the list of visible registers and their dirty flags, which are consulted when a
        /// node is selected.
        /// </summary>
        private IRegisterCellCallback regCallback = null;

        // Used by Register field
        private const int RegRowHeight = 20;
        /// <summary>
        /// Returned for column numbers outside RegColWidthAr. ReCalculateRegisterArea also reserves
        /// this much room when deciding whether one more column fits.
        /// </summary>
        private const int DefaultColWidth = 150;
        /// <summary>
        /// Client size of the register grid, clamped to zero or more by OnRegClientSizeChanged.
        /// Only the width takes part in the layout.
        /// </summary>
        private int RegClientWidth = 0;
        private int RegClientHeight = 0;
        /// <summary>
        /// Pixel width of each grid column, 0-based, filled by ReCalculateRegisterArea and served
        /// 1-based by GetRegColWidth.
        /// </summary>
        private System.Collections.ArrayList RegColWidthAr = new ArrayList();
        /// <summary>
        /// Number of registers in the selected node, refreshed at the start of each layout.
        /// </summary>
        private int RegCount = 0;
        /// <summary>
        /// Layout result: RegNumFullCol grid columns, two per name/value pair, each pair holding
        /// RegFullColCount registers, then RegNumPartialCol columns (0 or 2) holding
        /// RegPartialColCount registers. Registers fill the grid column by column, so with 5 rows
        /// per pair, register position 7 sits in the second pair at row 2.
        /// </summary>
        private int RegNumFullCol = 0;
        private int RegNumPartialCol = 0;
        /// <summary>
        /// Registers shown in the trailing partial pair, or zero when there is no partial pair.
        /// </summary>
        private int RegPartialColCount = 0;
        /// <summary>
        /// Registers per full pair. GetRegRowCount also reports it as the grid's row count.
        /// </summary>
        private int RegFullColCount = 0;

        // Used by Syncfusion DS
        public CCSAdaptor.RegisterWindowEnum.DisplayRadix DisplayRadix
        {
            get { return this.Radix; }
            set { this.Radix = value; }
        }


        /// <summary>
        /// Read-only access to the shared RegisterSets instance, used by the group helpers below as
        /// well as by callers.
        /// </summary>
        public RegisterSets registerSets
        {
            get { return myRegisterSets; }
        }

        /// <summary>
        /// Raised with this object as sender each time RegisterSets raises its own update event.
        /// The subscription is made at the end of the constructor.
        /// </summary>
        public delegate void OnRegisterUpdateHandler(object sender, EventArgs e);
        public event OnRegisterUpdateHandler OnRegisterUpdateEvent;

        /// <summary>
        /// Any exception during setup is traced and swallowed, so the object can exist with
        /// xmlCoWorker or myRegisterSets still null; GetChildNodes, SaveConfiguration and the
        /// layout check for that.
        /// </summary>
        public ConfigurationManager(REGISTERWINDOWLib._DRegisterWindow ActiveXCtrl, object RegisterServer,
            string ConfigurationFolder, IRegisterCellCallback regCallback)
        {
            try
            {
                // Kept for OnCfgTreeSelectChanged, which asks it which registers are visible and
                // which need rereading.
                this.regCallback = regCallback;

                //.1 Init register sets and the xml worker
                myRegisterSets = new RegisterSets(ActiveXCtrl, RegisterServer, regCallback);
                                        
                // The XML worker receives the RegisterSets instance built on the previous line, so
                // the sets must exist before it does.
                xmlCoWorker = new XMLCoWorker(ActiveXCtrl, ConfigurationFolder, myRegisterSets);

                //.2 Init the user defined register group
                ArrayList myRegGroups = xmlCoWorker.GetUserDefRegGroups();

                // Rebuilds every group stored in XML inside RegisterSets, adding members by their
                // position in the XML list. When CreateUserDefRegGroup returns false for a name,
                // that group's members are not added here.
                for (int index1 = 0; index1 < myRegGroups.Count; index1++)
                {
                    string RegGroupName = (string)myRegGroups[index1];
                    RegisterSet RegSet = null;

                    if (myRegisterSets.CreateUserDefRegGroup(RegGroupName, ref RegSet))
                    {
                        int RegCount = xmlCoWorker.GetNumOfRegister(RegGroupName);
                        for (int index2 = 0; index2 < RegCount; index2++)
                        {
                            string RegName = xmlCoWorker.GetRegisterNameByIndex(RegGroupName, index2);
                            myRegisterSets.AddRegToUserDefRegGroup(RegGroupName, RegName);
                        }
                    }
                }
                // Subscribed last, so an exception earlier in setup leaves this forwarding
                // connection unmade and OnRegisterUpdateEvent never fires.
                myRegisterSets.OnRegisterUpdateEvent += new RegisterSets.OnRegisterUpdateHandler(RegisterSets_OnRegisterUpdateEvent);
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Register Window Exception: " + exc.Message);
            }
        }


        /// <summary>
        /// Only writes the XML file list through SaveConfiguration; nothing else is released here.
        /// </summary>
        public void CleanUpAllocatedResource()
        {
            SaveConfiguration();
        }

        public void SaveConfiguration()
        {
            // Does nothing when construction failed before the XML worker existed.
            if (xmlCoWorker == null)
            {
                return;
            }

            xmlCoWorker.WriteXMLFileList();
        }

        /// <summary>
        /// Freezing only passes the flag to RegisterSets. Unfreezing with UpdateRegisters true also
        /// re-runs the current node selection, which rereads the visible registers that need it,
        /// rebuilds the bitfield tree and recalculates the layout. That re-run throws
        /// ArgumentException if ConfigurationName matches no set.
        /// </summary>
        public void FreezeUpdate(bool Freeze, bool UpdateRegisters)
        {
            // Disable/enable all PP auto updates
            myRegisterSets.FreezeUpdate(Freeze);
            
            // Force a register update if it wasn't suppose to update and the update was suppose to happen.
            if (UpdateRegisters && !Freeze)
            {
                OnCfgTreeSelectChanged(ConfigurationName);
            }
        }

        //*********************************************************************
        // ConfigurationTree Process
        //*********************************************************************

        // Determine if current selected group is user defined register group
        public bool IsUserDefinedRegisterGroup(string GroupName)
        {
            // The match is a case-sensitive linear search over the group names stored in XML, not
            // over RegisterSets.
            ArrayList myRegGroups = xmlCoWorker.GetUserDefRegGroups();
                        
            for (int index = 0; index < myRegGroups.Count; index++)
            {
                string TempGroupName = (string)myRegGroups[index];

                if (TempGroupName == GroupName)
                {
                    return true;
                }
            }
            return false;
        }


        // Remove Selected User Defined Register Group
        public void RemoveUserDefinedRegisterGroup(string GroupName)
        {
            // Remove register group from register sets
            registerSets.RemoveUserDefRegGroup(GroupName);

            // Both stores change together. The constructor rebuilds groups from XML, so a group
            // removed from RegisterSets alone would come back on the next load.
            xmlCoWorker.RemoveUserDefRegGroup(GroupName);
        }

        /// <summary>
        /// Update the User defined register group
        /// </summary>
        /// <param name="UserDefinedRegAr">defined user register groups</param>
        // UserDefinedRegAr is in ResiterCustomizeDialog.RegisterGroup structure
        // This function sync all the user defined register
        //  - If register set has register set that is not define in UserDefinedRegAr, delete it
        //  - If UserDefinedRegAr has new group, create new group
        //  - For other changes including
        //      Rename Group
        //      Remove Register from Group
        //      Add Register to Group.
        public void UpdateUserDefinedRegister(System.Collections.ArrayList UserDefinedRegAr)
        {
            // These steps run in order: apply renames, remove groups missing from the dialog
            // list, create new ones, then sync their members. Renames come first because every
            // other step matches groups by their current GroupName.
            RenameUserDefinedRegisterGroup(UserDefinedRegAr);
            // Sync with XML and Register Set topology
            TrimUserDefinedRegisterGroup(UserDefinedRegAr);
            AddUserDefinedRegisterGroup(UserDefinedRegAr);
            UpdateUserDefinedRegisterGroup(UserDefinedRegAr);
        }

        /// <summary>
        /// Applies only entries flagged Renamed, first in XML and then in RegisterSets, both keyed
        /// by OldGroupName. For example, an entry with OldGroupName "A", GroupName "B" and Renamed
        /// true turns group A into B in both stores.
        /// </summary>
        private void RenameUserDefinedRegisterGroup(ArrayList UserDefinedRegAr)
        {
            // Rename all register group
            for (int index1 = 0; index1 < UserDefinedRegAr.Count; index1++)
            {
                RegisterCustomizeDialog.RegisterGroup TempGroup = (RegisterCustomizeDialog.RegisterGroup)UserDefinedRegAr[index1];
                if (TempGroup.Renamed)
                {
                    xmlCoWorker.RenameUserDefRegGroup(TempGroup.OldGroupName, TempGroup.GroupName);
                    registerSets.RenameUserDefRegGroup(TempGroup.OldGroupName, TempGroup.GroupName);
                }
            }
        }

        /// <summary>
        /// For each dialog group, it first removes from both stores any register that XML lists and
        /// the dialog does not, then adds any dialog register that XML lacks. XML is the reference
        /// for current membership. For example, XML {R1, R2} with dialog {R2, R3} removes R1 and
        /// adds R3.
        /// </summary>
        private void UpdateUserDefinedRegisterGroup(ArrayList UserDefinedRegAr)
        {
            for (int index1 = 0; index1 < UserDefinedRegAr.Count; index1++)
            {
                RegisterCustomizeDialog.RegisterGroup TempGroup =
                    (RegisterCustomizeDialog.RegisterGroup)UserDefinedRegAr[index1];

                ArrayList RegInUserGroup = 
                    xmlCoWorker.GetRegisterFromUserDefinedGroup(TempGroup.GroupName);

                // Remove all register that don't exist in temp group
                for (int index2 = 0; index2 < RegInUserGroup.Count; index2++)
                {
                    string RegName = (string)RegInUserGroup[index2];
                    bool Found = false;

                    // An exact, case-sensitive name comparison against the dialog's list for this
                    // group.
                    for (int index3 = 0; index3 < TempGroup.RegisterNameAr.Count; index3++)
                    {
                        string NewRegName = (string)TempGroup.RegisterNameAr[index3];
                        if (RegName == NewRegName)
                        {
                            Found = true;
                            break;
                        }
                    }

                    if (!Found)
                    {
                        // XML and RegisterSets are both updated, so the two stores keep the same
                        // membership.
                        xmlCoWorker.RemoveUserDefRegFromGroup(TempGroup.GroupName, RegName);
                        registerSets.RemoveUserDefRegFromGroup(TempGroup.GroupName, RegName);
                    }
                }

                // Add all new register to registergroup
                for (int index2 = 0; index2 < TempGroup.RegisterNameAr.Count; index2++)
                {
                    string NewRegName = (string)TempGroup.RegisterNameAr[index2];
                    // Checked against XML so a register already in the group is not added a second
                    // time to either store.
                    if (!xmlCoWorker.IsRegisterExistInUserDefinedGroup(TempGroup.GroupName, NewRegName))
                    {
                        xmlCoWorker.AddRegToUserDefRegGroup(TempGroup.GroupName, NewRegName);
                        registerSets.AddRegToUserDefRegGroup(TempGroup.GroupName, NewRegName);
                    }
                }
            }
        }

        /// <summary>
        /// Groups that CreateUserDefRegGroup accepts get their dialog members added to
        /// RegisterSets. The populated RegisterSet is then passed to XMLCoWorker, so the new XML
        /// record already includes those members. Groups it refuses are left to the member sync
        /// that follows in UpdateUserDefinedRegister.
        /// </summary>
        private void AddUserDefinedRegisterGroup(ArrayList UserDefinedRegAr)
        {
            for (int index1 = 0; index1 < UserDefinedRegAr.Count; index1++)
            {
                RegisterCustomizeDialog.RegisterGroup TempGroup =
                    (RegisterCustomizeDialog.RegisterGroup)UserDefinedRegAr[index1];

                // Create a new register group
                RegisterSet RegSet = null;
                if (myRegisterSets.CreateUserDefRegGroup(TempGroup.GroupName, ref RegSet))
                {
                    // Add register to register group
                    for (int index2 = 0; index2 < TempGroup.RegisterNameAr.Count; index2++)
                    {
                        string NewRegName = (string)TempGroup.RegisterNameAr[index2];
                        myRegisterSets.AddRegToUserDefRegGroup(TempGroup.GroupName, NewRegName);
                    }

                    // Written after the members are added, from the same RegSet that
                    // CreateUserDefRegGroup returned.
                    xmlCoWorker.CreateUserDefRegGroup(RegSet);
                }
            }
        }

        // Make sure if any register has been removed from the set, 
        // that register gets removed from the user define register group
        private void TrimUserDefinedRegisterGroup(ArrayList UserDefinedRegAr)
        {
            // Walks the group sets held by RegisterSets and deletes from both stores any set whose
            // GroupName has no entry in the dialog list. Renames have already been applied, so a
            // renamed group matches under its new name and survives.
            ArrayList UserRegSets = registerSets.UserRegisterSets;

            for (int index1 = 0; index1 < UserRegSets.Count; index1++)
            {
                bool recordExist = false;
                RegisterSet RegSet = (RegisterSet)UserRegSets[index1];

                // Find if new user define register set has been removed
                for (int index2 = 0; index2 < UserDefinedRegAr.Count; index2++)
                {
                    RegisterCustomizeDialog.RegisterGroup TempGroup =
                        (RegisterCustomizeDialog.RegisterGroup)UserDefinedRegAr[index2];

                    if (TempGroup.GroupName == RegSet.GroupName)
                    {
                        recordExist = true;
                        break;
                    }
                }

                // Remove since new user define register set has been removed
                if (!recordExist)
                {
                    registerSets.RemoveUserDefRegGroup(RegSet.GroupName);
                    xmlCoWorker.RemoveUserDefRegGroup(RegSet.GroupName);
                }
            }
        }

        /// <summary>
        /// Raises the event again with this object as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        private void RegisterSets_OnRegisterUpdateEvent(object sender, EventArgs e)
        {
            if (OnRegisterUpdateEvent != null)
            {
                OnRegisterUpdateEvent(this, e);
            }
        }

        // Process when user select different config tree node
        public void OnCfgTreeSelectChanged(string NodePath)
        {
            // Set configuration name
            ConfigurationName = NodePath;

            // Assigned but not read in this method.
            StringCollection RegNames = new StringCollection();

            // Set RegisterSet
            if (myRegisterSets.GetRegisterSet(ConfigurationName, ref RegisterSet))
            {
                // The set is made active in RegisterSets before any reads are issued for it.
                myRegisterSets.SetActiveRegisterset(RegisterSet);

                // Get Visible Registers
                ArrayList allVisibleRegisters = regCallback.getVisibleRegisters();

                // Update registerset
                foreach (string registerName in allVisibleRegisters)
                {
                    // Only registers that the callback reports as visible and needing an update
                    // are read. The dirty flag is cleared just before ReadRegister. Names without
                    // info in this set are skipped, and their flag is left as it was.
                    if (regCallback.isRegisterUpdateRequired(registerName))
                    {
                        RegisterInfo RegInfo = null;
                        if (RegisterSet.GetRegisterInfo(registerName, ref RegInfo))
                        {
                            regCallback.setRegisterDirty(registerName, false);
                            RegisterSet.ReadRegister(RegInfo.ID);
                        }
                    }
                }

                // Init In-Place Bitfield
                InitBitfieldDS();
            }
            else
            {
                throw new ArgumentException("Invalid NodePath.");
            }

            // Layout runs after the bitfield tree is rebuilt; the new node can have a different
            // register count, so the old row and column mapping cannot be reused.
            ReCalculateRegisterArea();
        }

        public ArrayList GetChildNodes(string NodePath)
        {
            // An empty list stands for "no children" when the XML worker was never created.
            if (xmlCoWorker == null)
            {
                return new ArrayList();
            }

            return xmlCoWorker.GetChildNodes(NodePath);
        }



        // Call back for Syncfusion Data Source for Registers
        // Get Col width
        public int GetRegColWidth(int Col)
        {
            // Col is 1-based, so Col 3 returns RegColWidthAr[2]. Zero, negative or past-the-end
            // columns fall back to DefaultColWidth, 150.
            if ((RegColWidthAr.Count >= Col) && (Col > 0))
            {
                return (int)(RegColWidthAr[Col - 1]);
            }
            else
            {
                return DefaultColWidth;
            }
        }

        // Get Row Height
        public int GetRegRowHeight(int Row)
        {
            // All rows share one height; the Row argument is ignored.
            return RegRowHeight;
        }

        // Get Row count
        public int GetRegRowCount()
        {
            // The row count equals registers per full pair. The partial pair, being shorter,
            // leaves its lower cells empty.
            return RegFullColCount;
        }


        // Get Col count
        public int GetRegColCount()
        {
            // Counts grid columns, not register pairs; a partial pair adds two columns.
            return RegNumFullCol + RegNumPartialCol;
        }

        // Get Value
        public string GetRegCellValue(int Row, int Col, bool byAlias)
        {
            // Rows and columns are 1-based, and columns alternate name (odd) and value (even).
            // Both branches compute the register's 1-based position column by column. With
            // RegFullColCount 5, name column 3 row 2 gives 2 + 1*5 = 7, and value column 4 row 2
            // gives 2 + (2-1)*5 = 7, so both resolve to XML index 6.
            int Index = 0;

            if (Col % 2 == 1)   // Name Col
            {
                Index = Row + (Col / 2) * RegFullColCount;
                // Positions past the laid-out register count return an empty string, which is how
                // the blank cells of a partial pair are drawn.
                if (Index > (RegNumFullCol / 2 * RegFullColCount +
                    (RegNumPartialCol / 2 * RegPartialColCount)))
                {
                    return "";
                }

                // name
                string RegisterName = xmlCoWorker.GetRegisterNameByIndex(ConfigurationName, Index-1);

                // get alias reg name
                RegisterInfo myRegInfo2 = null;
                RegisterSet myRegisterSet = null;
                // With byAlias set, the alias from the selected node's set is shown. When the
                // register has no info there, the plain name is returned instead.
                if (byAlias == true &&
                    myRegisterSets.GetRegisterSet(ConfigurationName, ref myRegisterSet) &&
                    myRegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo2))
                {
                    return myRegInfo2.Alias;
                }
                else
                    return RegisterName;
             }
            else    // Value Col
            {
                // Calcuate Col index
                Index = Row + ((Col / 2) - 1) * RegFullColCount;

                if (Index > (RegNumFullCol / 2 * RegFullColCount +
                    (RegNumPartialCol / 2 * RegPartialColCount)))
                {
                    return "";
                }

                // Get Name
                string RegisterName = xmlCoWorker.GetRegisterNameByIndex(ConfigurationName, Index-1); 

                RegisterInfo myRegInfo = null;

                // Value text comes from the cached RegisterInfo strings for the chosen radix; an
                // unlisted radix value falls back to hex.
                if (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo))
                {
                    switch (DisplayRadix)
                    {
                        case RegisterWindowEnum.DisplayRadix.HEX: return myRegInfo.HexValue; 
                        case RegisterWindowEnum.DisplayRadix.TIHEX: return myRegInfo.TIHexValue;
                        case RegisterWindowEnum.DisplayRadix.DEC: return myRegInfo.DecValue;
                        case RegisterWindowEnum.DisplayRadix.OCT: return myRegInfo.OctValue;
                        case RegisterWindowEnum.DisplayRadix.BIN: return myRegInfo.BinValue;
                        case RegisterWindowEnum.DisplayRadix.FLOAT: return myRegInfo.FloatValue;
                        default: return myRegInfo.HexValue;
                    }
                }
                else
                {
                    // A register name with no info in the set shows the RegisterInfo.kBADF00D text
                    // instead of a value.
                    return RegisterInfo.kBADF00D;
                }
            }
        }

        // Get Color
        public Color GetRegCellColor(int Row, int Col)
        {
            // Name cells are black. Value cells find their register through the name cell on their
            // left, then turn red while RecentModified is set; otherwise, or when the register is
            // unknown, they use the system text colour.
            string RegisterName = null;
            if (Col % 2 == 1)   // Name Col
            {
                return Color.Black;
            }
            else
            {
                // Get Name
                RegisterName = GetRegCellValue(Row, Col - 1, false);
            }


            RegisterInfo myRegInfo = null;

            if (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo))
            {
                if (myRegInfo.RecentModified)
                {
                    return Color.Red;
                }
                else
                {
                    return SystemColors.WindowText;
                }
            }
            else
            {
                return SystemColors.WindowText;
            }
        }

        // Get ToolTip
        public string GetRegCellTip(int Row, int Col)
        {
            // Name tips combine an "[ID] " prefix when ID and Alias differ, the description, and
            // an access tag. For example, ID "R1", alias "CTRL", description "Control" and
            // readable only gives "[R1] Control (Read-only)". Value tips repeat the value in the
            // current radix.
            string RegisterName = null;
            if (Col % 2 == 1)   // Name Col
            {
                // Get Name
                RegisterName = GetRegCellValue(Row, Col, false);
            }
            else
            {
                // Get Name
                RegisterName = GetRegCellValue(Row, Col - 1, false);
            }

            RegisterInfo myRegInfo = null;

            if (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo))
            {
                if (Col % 2 == 1)   // Name Col
                {
                    string ModifierStr = "";
                    if (myRegInfo.IsReadable && !myRegInfo.IsWriteable)
                    {
                        ModifierStr = "(Read-only)";
                    }
                    else if (myRegInfo.IsWriteable && !myRegInfo.IsReadable)
                    {
                        ModifierStr = "(Write-only)";
                    }

                    string RegNameAppend = "";
                    if (myRegInfo.ID != myRegInfo.Alias)
                    {
                        // The bracketed ID is added only when the alias differs, so registers
                        // without an alias are not named twice.
                        RegNameAppend =  "[" + myRegInfo.ID + "] ";
                    }

                    if (myRegInfo.Desc.Length == 0)
                    {
                        return RegNameAppend + ModifierStr;
                    }
                    else
                    {
                        if (ModifierStr != "")
                        {
                            return RegNameAppend + myRegInfo.Desc + " " + ModifierStr;
                        }
                        else
                        {
                            return RegNameAppend + myRegInfo.Desc;
                        }
                    }
                }
                else    // Value Col
                {
                    switch (DisplayRadix)
                    {
                        case RegisterWindowEnum.DisplayRadix.HEX: return myRegInfo.HexValue;
                        case RegisterWindowEnum.DisplayRadix.TIHEX: return myRegInfo.TIHexValue;
                        case RegisterWindowEnum.DisplayRadix.DEC: return myRegInfo.DecValue;
                        case RegisterWindowEnum.DisplayRadix.OCT: return myRegInfo.OctValue;
                        case RegisterWindowEnum.DisplayRadix.BIN: return myRegInfo.BinValue;
                        case RegisterWindowEnum.DisplayRadix.FLOAT: return myRegInfo.FloatValue;
                    }
                }
            }
            // Reached when the register has no info or the radix matches no case; the tooltip then
            // shows just the register name.
            return RegisterName;
        }

        // Is ValueCell Writeable
        public bool IsRegValueCellWriteable(int Row, int Col)
        {
            // Callers must pass a value cell; any other cell raises an argument error rather than
            // returning false.
            if (!IsValueCell(Row, Col))
            {
                throw new ArgumentException("Cell is not a value cell.");
            }

            RegisterInfo myRegInfo = null;

            string RegisterName = GetRegCellValue(Row, Col - 1, false);
            // False both when the register is unknown and when it is not writeable.
            return (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo) &&
                myRegInfo.IsWriteable);
        }

        // Is ValueCell Readable
        public bool IsRegValueCellReadable(int Row, int Col)
        {
            if (!IsValueCell(Row, Col))
            {
                throw new ArgumentException("Cell is not a value cell.");
            }

            RegisterInfo myRegInfo = null;

            string RegisterName = GetRegCellValue(Row, Col - 1, false);
            // False both when the register is unknown and when it is not readable.
            return (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo) &&
                myRegInfo.IsReadable);
        }

        // Is ValueCell
        public bool IsValueCell(int Row, int Col)
        {
            // Verify the row and col index
            if (Row <= 0 || Col <= 0)
            {
                return false;
            }

            if (Col % 2 == 1)
            {
                return false;
            }

            // Uses the same position formula and bound as the value branch of GetRegCellValue, so
            // it accepts the value cells that method resolves to a register.
            int Index = Row + ((Col / 2) - 1) * RegFullColCount;

            if (Index > (RegNumFullCol / 2 * RegFullColCount +
                (RegNumPartialCol / 2 * RegPartialColCount)))
            {
                return false;
            }

            return true;
        }

        // Get Register Length to make sure the value is valid
        public int GetRegisterLength(int Row, int Col)
        {
            // Returns the character length of the current value text as a limit for edits. Binary,
            // octal and TI-hex use their shown length, and decimal gets one extra character. The
            // default branch covers hex, TI-hex and float, all measured by the TI-hex text. Name
            // cells and unknown registers get Int32.MaxValue.
            string RegisterName = null;
            if (Col % 2 == 1)   // Name Col
            {
                return Int32.MaxValue;
            }
            else
            {
                // Get Name
                RegisterName = GetRegCellValue(Row, Col - 1, false);
            }

            RegisterInfo myRegInfo = null;

            if (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo))
            {
                switch (Radix)
                {
                    case RegisterWindowEnum.DisplayRadix.BIN:
                    return myRegInfo.BinValue.Length;

                    case RegisterWindowEnum.DisplayRadix.OCT:
                    return myRegInfo.OctValue.Length;

                    case RegisterWindowEnum.DisplayRadix.DEC:
                    // DataType should set to integer
                    return (myRegInfo.DecValue.Length + 1);

                    default:
                        return myRegInfo.TIHexValue.Length;
                }
            }
            else
            {
                return Int32.MaxValue;
            }

        }

        /// <summary>
        /// Resolves either column of a pair to the register name: a name column directly, a value
        /// column through its left neighbour.
        /// </summary>
        public string getRegCellId(int Row, int Col)
        {
            if (Col % 2 == 1)   // Name Col
            {
                return GetRegCellValue(Row, Col, false);
            }
            
            // Value Col
            // Get Name
            return GetRegCellValue(Row, Col - 1, false);

        }

        // Update Reg Cell Value
        public void UpdateRegCellValue(int Row, int Col)
        {
            // Get Name of the register
            string RegisterName = getRegCellId(Row, Col);

            RegisterInfo myRegInfo = null;

            // Issues a fresh read by the register's ID; names without info in the set are ignored.
            if (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo))
            {
                RegisterSet.ReadRegister(myRegInfo.ID);
            }
        }

        public void OnRegClientSizeChanged(int Width, int Height)
        {
            this.RegClientWidth = Width;
            this.RegClientHeight = Height;

            // Negative sizes are clamped to zero before layout. A zero width still yields one pair
            // of columns, as ReCalculateRegisterArea shows.
            if (this.RegClientWidth < 0)
            {
                this.RegClientWidth = 0;
            }
            if (this.RegClientHeight < 0)
            {
                this.RegClientHeight = 0;
            }
            ReCalculateRegisterArea();
        }

        /// <summary>
        /// Chooses the width model and the layout. When true, widths are stored per display column
        /// and the layout fits columns to the client width. When false, widths are stored per
        /// register and the layout searches row counts with IsConfigurationValid. It starts true
        /// and is not reassigned in this class.
        /// </summary>
        private bool useNewMethod = true;
        public void OnColWidthsChanged(int Col, int Width)
        {
            if (useNewMethod == true)
            {
                // The 1-based column becomes a 0-based index stored for the current node, and the
                // layout rereads it straight away.
                xmlCoWorker.setRegisterColWidth(ConfigurationName, Col - 1, Width);
                ReCalculateRegisterArea();
            }
            else
            {
                // Per-register model: the new width is recorded for every register shown in the
                // resized column, as a name width or a value width depending on the column's
                // parity.
                if ((RegColWidthAr.Count >= Col) && (Col > 0) && (Width >= 0))
                {
                    RegColWidthAr[Col - 1] = Width;

                    if (Width < 0)
                    {
                        return;
                    }

                    int RegIndexStart = 0;
                    int RegIndexEnd = 0;

                    // H gives the pair index for either column of a pair. An even value column c
                    // gives c/2 - 1, and an odd name column gives c/2, so columns 3 and 4 both map
                    // to pair 1. With RegFullColCount 5, that full pair covers register indexes 5
                    // to 9.
                    int H = 0;
                    if (Col % 2 == 0) H = 1; //0 if odd, 1 if even


                    if (Col <= (RegNumFullCol))
                    {
                        // 2/3 - 'H' to avoid double-subtracting the extra 1 if the col num is even.
                        RegIndexStart = ((Col / 2) - H) * RegFullColCount;
                        RegIndexEnd = (((Col / 2) - H + 1) * RegFullColCount - 1);
                    }
                    else
                    {
                        RegIndexStart = ((Col / 2) - H) * RegFullColCount;
                        // For the partial pair, the range runs from its first register through
                        // RegPartialColCount more, and the loops below include both ends.
                        RegIndexEnd = (RegIndexStart + RegPartialColCount);
                    }

                    if ((Col % 2) == 1)
                    {
                        for (int index = RegIndexStart; index <= RegIndexEnd; index++)
                        {
                            xmlCoWorker.SetRegisterNameColWidth(ConfigurationName, index, Width);
                        }
                    }
                    else
                    {
                        for (int index = RegIndexStart; index <= RegIndexEnd; index++)
                        {
                            xmlCoWorker.SetRegisterValueColWidth(ConfigurationName, index, Width);
                        }
                    }

                    ReCalculateRegisterArea();
                }
            }
        }

        public void OnRegisterOrderChanged(int FromRowIndex, int FromColIndex, int ToRowIndex, int ToColIndex, bool InsertBefore)
        {
            int CurColIndex = 0;

            // A drag in the register grid from one cell to another; any non-positive index is
            // ignored.
            if (FromRowIndex <= 0 || FromColIndex <= 0 ||
                ToRowIndex <= 0 || ToColIndex <= 0)
            {
                return;
            }

            bool StoreAboveILine = true;

            // Determine the direction of swap
            if (FromColIndex == ToColIndex)
            {
                if (FromRowIndex <= ToRowIndex)
                {
                    StoreAboveILine = true;
                }
                else
                {
                    StoreAboveILine = false;
                }
            }
            else if ((FromColIndex + 1) == ToColIndex && (FromColIndex % 2) == 1)
            {
                if (FromRowIndex <= ToRowIndex)
                {
                    StoreAboveILine = true;
                }
                else
                {
                    StoreAboveILine = false;
                }
            }
            else if (FromColIndex < ToColIndex)
            {
                StoreAboveILine = true;
            }
            else
            {
                StoreAboveILine = false;
            }

            // Move Element
            if (StoreAboveILine == true)
            {
                // For Name Col and Value Col
                FromColIndex = FromColIndex + (FromColIndex % 2);
                ToColIndex = ToColIndex + (ToColIndex % 2);

                // Distance in positions: rows times the pairs spanned, minus registers above the
                // source, minus registers below the target, minus one for the source itself. With
                // RegFullColCount 5, moving from row 2 column 1 to row 4 column 3 gives 10 - 1 - 1
                // - 1 = 7, so position 2 moves to 9.
                int TotalNumOfReg = RegFullColCount * (ToColIndex / 2 - FromColIndex / 2 + 1);

                int PreviousReg = FromRowIndex - 1;
                int PostReg = RegFullColCount - ToRowIndex;

                CurColIndex = TotalNumOfReg - PreviousReg - PostReg - 1;

                // A zero distance, such as dropping onto the same cell, changes nothing.
                if (CurColIndex > 0)
                {
                    Trace.Write("Move element down: ");
                    Trace.WriteLine(CurColIndex);
                    int OldRegIndex = (FromColIndex / 2 - 1) * RegFullColCount + FromRowIndex;
                    int NewRegIndex = OldRegIndex + CurColIndex;

                    // Move register by 1 position below, other register moves up one position
                    xmlCoWorker.MoveRegister(ConfigurationName, OldRegIndex - 1, NewRegIndex - 1, false);

                    // MoveRegister takes 0-based indexes. The tree is collapsed before the helper
                    // moves its visible rows, so visible rows are register rows at that point.
                    // This needs BitfieldDataSource, which exists once a node has been selected.
                    BitfieldDataSource.CollapseAll();

                    OnTreeRegisterOrderChangedHelper(OldRegIndex, NewRegIndex);

                    ReCalculateRegisterArea();
                }
            }
            else
            {
                // For Name Col and Value Col
                FromColIndex = FromColIndex + (FromColIndex % 2);
                ToColIndex = ToColIndex + (ToColIndex % 2);

                // Mirror of the downward case, with the span running from the target pair to the
                // source pair. With RegFullColCount 5, moving from row 4 column 4 to row 2 column
                // 1 gives 10 - 1 - 1 - 1 = 7, so position 9 moves to 2.
                int TotalNumOfReg = RegFullColCount * (FromColIndex / 2 - ToColIndex / 2 + 1);

                int PostReg = ToRowIndex - 1;
                int PreviousReg = RegFullColCount - FromRowIndex;

                CurColIndex = TotalNumOfReg - PostReg - PreviousReg - 1;

                if (CurColIndex > 0)
                {
                    Trace.Write("Move element up: ");
                    Trace.WriteLine(CurColIndex);
                    int OldRegIndex = (FromColIndex / 2 - 1) * RegFullColCount + FromRowIndex;
                    int NewRegIndex = OldRegIndex - CurColIndex;

                    // Move register by 1 position below, other register move down one position
                    xmlCoWorker.MoveRegister(ConfigurationName, OldRegIndex - 1, NewRegIndex - 1, true);

                    // Collapsed for the same reason as in the downward branch, before the tree
                    // rows are moved.
                    BitfieldDataSource.CollapseAll();

                    OnTreeRegisterOrderChangedHelper(OldRegIndex, NewRegIndex);

                    ReCalculateRegisterArea();
                }
            }
        }


        //Set Register Column Value
        public bool SetRegCellValue(int Row, int Col, string NewValue)
        {
            // Verify the row and col index
            if (Row <= 0 || Col <= 0)
            {
                return false;
            }

            // Uses the same position formula and bound as IsValueCell. Positions past the laid-out
            // registers, and name columns, are rejected with false.
            int Index = Row + ((Col / 2) - 1) * RegFullColCount;

            if (Index > (RegNumFullCol / 2 * RegFullColCount +
                (RegNumPartialCol / 2 * RegPartialColCount)))
            {
                return false;
            }

            if (Col % 2 == 1)
            {
                return false;
            }


            try
            {
                // In binary display the entry is converted to a hex string before WriteRegister;
                // for other radixes the text is passed as typed. Any exception from conversion or
                // writing makes the method return false.
                string RegisterName = GetRegCellValue(Row, Col - 1, false);

                RegisterSet.WriteRegister(RegisterName, 
                    (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) ?
                        BaseConverter.FromULongToHEXString(BaseConverter.FromBinStringToULong(NewValue)) :
                        NewValue);

                return true;
            }
            catch
            {
                return false;
            }
        }

        // --------- Bitfield Section ----------

        public string GetBitfieldId(int Row)
        {
            // A null item gives an empty name. Bitfield rows resolve to the label of their parent
            // item, so the result is the owning register's name for both kinds of row.
            if (BitfieldDataSource[Row] == null)
            {
                return "";
            }

            // Get Label
            if (BitfieldDataSource[Row].ParentItem != null)
            {
                return BitfieldDataSource[Row].ParentItem.Label;
            }
            else
            {
                return BitfieldDataSource[Row].Label;
            }
        }

        /// <summary>
        /// Rereads the register that owns the row, whether the row is the register itself or one of
        /// its bitfields.
        /// </summary>
        public void UpdateBitfieldValue(int Row)
        {
            // Get Name of the register
            string RegisterName = GetBitfieldId(Row);

            RegisterInfo myRegInfo = null;

            if (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo))
            {
                RegisterSet.ReadRegister(myRegInfo.ID);
            }
        }

        public int GetBitfieldRowIndentLevel(int Row)
        {
            if (BitfieldDataSource != null)
            {
                // Row indexes the data source directly; with no data source the row is reported as
                // top level.
                return BitfieldDataSource[Row].IndentLevel;
            }
            else
            {
                return 0;
            }
        }

        public int GetBitfieldImageIndex(int Row)
        {
            if (BitfieldDataSource != null)
            {
                // The item's expand state is returned as the image index, and -1 before any node
                // has been selected.
                return BitfieldDataSource[Row].ExpandState;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns 0 for register rows and the declared bit length for a bitfield row, matched by
        /// name in its register's info. It returns -1 when there is no data source, no info, or no
        /// bitfield of that name.
        /// </summary>
        public int GetBitfieldBitLength(int Row)
        {
            if (BitfieldDataSource != null)
            {
                if (!IsBitfieldRow(Row))
                {
                    return 0;
                }

                string RegName = GetBitfieldId(Row);
                string BitName = BitfieldDataSource[Row].Label;

                RegisterInfo myRegInfo = null;
                RegisterSet.GetRegisterInfo(RegName, ref myRegInfo);

                if (myRegInfo != null)
                {
                    for (int index1 = 0; index1 < myRegInfo.Bitfield.Length; index1++)
                    {
                        if (myRegInfo.Bitfield[index1].Name == BitName)
                        {
                            return myRegInfo.Bitfield[index1].Length;
                        }
                    }
                }
            }
            return -1;
        }

        public string GetBitfieldToolTip(int Row, int Col)
        {
            if (BitfieldDataSource != null)
            {
                // Builds the same tooltip format as register name tips from the grid item: an
                // "[Label] " prefix when Alias differs, the description, and an access tag. Value
                // columns show the item's text in the current radix.
                SyncfusionEx.GridItem CurBitfield = BitfieldDataSource[Row];
                if (Col % 2 == 1)   // Name Col
                {
                    string RegNameAppend = "";
                    if (CurBitfield.Alias != CurBitfield.Label)
                    {
                        RegNameAppend = "[" + CurBitfield.Label + "] ";
                    }

                    string ModifierStr = "";
                    if (CurBitfield.Readable && !CurBitfield.Writeable)
                    {
                        ModifierStr = "(Read-only)";
                    }
                    else if (CurBitfield.Writeable && !CurBitfield.Readable)
                    {
                        ModifierStr = "(Write-only)";
                    }

                    if (CurBitfield.Description.Length == 0)
                    {
                        return RegNameAppend + ModifierStr;
                    }
                    else
                    {
                        if (ModifierStr != "")
                            return RegNameAppend + CurBitfield.Description + " " + ModifierStr;
                        else
                            return RegNameAppend + CurBitfield.Description;
                    }
                }
                else    // Value Col
                {
                    switch (DisplayRadix)
                    {
                        case RegisterWindowEnum.DisplayRadix.HEX: return CurBitfield.HexValue;
                        case RegisterWindowEnum.DisplayRadix.TIHEX: return CurBitfield.TIHexValue;
                        case RegisterWindowEnum.DisplayRadix.DEC: return CurBitfield.DecValue;
                        case RegisterWindowEnum.DisplayRadix.OCT: return CurBitfield.OctValue;
                        case RegisterWindowEnum.DisplayRadix.BIN: return CurBitfield.BinValue;
                        case RegisterWindowEnum.DisplayRadix.FLOAT: return CurBitfield.FloatValue;
                    }
                }
            }
            // Empty when there is no data source or the radix matches no case.
            return "";
        }

        public int GetBitfieldRegColWidth()
        {
            // One width is stored for each node path for the tree's register column.
            return xmlCoWorker.GetBitfieldColWidth(this.ConfigurationName);
        }

        /// <summary>
        /// Empty for register rows; for bitfield rows, the owning register's label from
        /// GetBitfieldId.
        /// </summary>
        public string GetBitfieldParentLabel(int Row)
        {
            if (!IsBitfieldRow(Row))
            {
                return "";
            }

            // return Label including ParentLabel
            return GetBitfieldId(Row);
        }

        public string GetBitfieldLabel(int Row, bool byAlias)
        {
            if (BitfieldDataSource != null)
            {
                // Label or alias of the row; the placeholder text is returned only before any node
                // has been selected.
                return (!byAlias) ? BitfieldDataSource[Row].Label : BitfieldDataSource[Row].Alias;
            }
            else
            {
                return "Invalid Label";
            }
        }

        public string GetBitfieldCellType(int Row)
        {
            if (BitfieldDataSource != null)
            {
                // Either "TextBox" or "ComboBox", as set in InitBitfieldDS; "TextBox" is also the
                // default with no data source.
                return BitfieldDataSource[Row].CellType;
            }
            else
            {
                return "TextBox";
            }
        }

        public bool GetBitfieldValueReadable(int Row)
        {
            return (BitfieldDataSource != null) ?
                BitfieldDataSource[Row].Readable : false;
        }

        public bool GetBitfieldValueWriteable(int Row)
        {
            return (BitfieldDataSource != null) ?
                BitfieldDataSource[Row].Writeable : false;
        }

        public string GetBitfieldValue(int Row)
        {
            if (BitfieldDataSource != null)
            {
                // Bitfield rows with enum choices show the name of the enum entry whose value
                // equals the row's hex value. If there is no match, or no choice list, the row's
                // text in the current radix is shown.
                StringCollection ChoiceList = BitfieldDataSource[Row].ChoiceList;
                if (ChoiceList != null)
                {
                    RegisterInfo RegInfo = null;

                    string CurBitName = BitfieldDataSource[Row].Label;
                    string CurRegName = GetBitfieldId(Row);

                    RegisterSet.GetRegisterInfo(CurRegName, ref RegInfo);

                    if (RegInfo != null)
                    {
                        for (int index1 = 0; index1 < RegInfo.Bitfield.Length; index1++)
                        {
                            if (RegInfo.Bitfield[index1].Name == CurBitName)
                            {
                                for (int index2 = 0; index2 < RegInfo.Bitfield[index1].Enum.Length; index2++)
                                {
                                    // This test sits inside the enum loop, so "??" is returned
                                    // only for a bitfield that has at least one enum entry and
                                    // whose hex text starts with '?'.
                                    if (BitfieldDataSource[Row].HexValue.Length > 0
                                        && BitfieldDataSource[Row].HexValue[0] == '?')
                                    {
                                        return "??";
                                    }
                                    else if (
                                        BaseConverter.FromStringToULong(RegInfo.Bitfield[index1].Enum[index2].Value) ==
                                        BaseConverter.FromStringToULong(BitfieldDataSource[Row].HexValue))
                                    {
                                        string Value = RegInfo.Bitfield[index1].Enum[index2].Name;
                                        return Value;
                                    }
                                }
                                // The search ends at the first bitfield with the row's name,
                                // whether or not an enum value matched.
                                break;
                            }
                        }
                    }
                }
                switch (DisplayRadix)
                {
                        case RegisterWindowEnum.DisplayRadix.HEX: return BitfieldDataSource[Row].HexValue;
                        case RegisterWindowEnum.DisplayRadix.TIHEX: return BitfieldDataSource[Row].TIHexValue;
                        case RegisterWindowEnum.DisplayRadix.DEC: return BitfieldDataSource[Row].DecValue;
                        case RegisterWindowEnum.DisplayRadix.OCT: return BitfieldDataSource[Row].OctValue;
                        // Binary is left-padded to the item's bit length, so "101" with BitLength
                        // 5 shows "00101". With float display, bitfield rows show their TI-hex
                        // text and register rows show the float text.
                        case RegisterWindowEnum.DisplayRadix.BIN: return BitfieldDataSource[Row].BinValue.PadLeft(BitfieldDataSource[Row].BitLength, '0');
                        case RegisterWindowEnum.DisplayRadix.FLOAT: return (BitfieldDataSource[Row].ParentItem != null) ? BitfieldDataSource[Row].TIHexValue : BitfieldDataSource[Row].FloatValue;
                        default: return BitfieldDataSource[Row].HexValue;
                }
            }
            else
            {
                return "";
            }
        }

        public bool IsBitfieldRow(int Row)
        {
            // Rows with a parent item are bitfields; rows without one are registers.
            if (BitfieldDataSource[Row].ParentItem != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Non-positive lengths are rejected, and register rows accept any positive length.
        /// Bitfield rows accept lengths up to their declared width, so a width of 3 accepts 1 to 3.
        /// An unknown register or bitfield name returns false.
        /// </summary>
        public bool IsBitfieldLengthValid(int Row, int Length)
        {
            if (Length <= 0)
            {
                return false;
            }

            if (!IsBitfieldRow(Row))
            {
                return true;
            }

            if (BitfieldDataSource != null)
            {
                string RegName = GetBitfieldId(Row);
                string BitName = BitfieldDataSource[Row].Label;

                RegisterInfo myRegInfo = null;
                RegisterSet.GetRegisterInfo(RegName, ref myRegInfo);

                if (myRegInfo != null)
                {
                    for (int index1 = 0; index1 < myRegInfo.Bitfield.Length; index1++)
                    {
                        if (myRegInfo.Bitfield[index1].Name == BitName)
                        {
                            if (myRegInfo.Bitfield[index1].Length >= Length)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public System.Collections.Specialized.StringCollection GetBitfieldChioiceList(int Row)
        {
            if (BitfieldDataSource != null)
            {
                // Enum names for ComboBox rows; null for TextBox rows and when no node has been
                // selected.
                return BitfieldDataSource[Row].ChoiceList;
            }
            else
            {
                return null;
            }
        }

        public int GetBitfieldRowCount()
        {
            if (BitfieldDataSource != null)
            {
                // Visible rows change as registers are expanded or collapsed through
                // SetBitfieldImageIndex.
                return BitfieldDataSource.VisibleRowCount;
            }
            else
            {
                return 0;
            }
        }

        public int GetBitfieldColCount()
        {
            if (BitfieldDataSource != null)
            {
                return BitfieldDataSource.VisibleColCount;
            }
            else
            {
                return 0;
            }
        }

        public Color GetBitfieldValueColor(int Row)
        {
            string RegisterName = null;
            // Bitfield rows take their colour from the owning register, so a change in any field
            // turns the register row and all its field rows red together.
            if (BitfieldDataSource.IsParent(Row))
            {
                RegisterName = BitfieldDataSource[Row].Label;
            }
            else
            {
                RegisterName = BitfieldDataSource.GetParentLabel(Row);
            }


            RegisterInfo myRegInfo = null;

            if (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo))
            {
                if (myRegInfo.RecentModified)
                {
                    return Color.Red;
                }
                else
                {
                    return SystemColors.WindowText;
                }
            }
            else
            {
                return SystemColors.WindowText;
            }
        }

        /// <summary>
        /// A drag within the bitfield tree, using 1-based rows. Nothing happens without a data
        /// source or when the source and target rows are the same. The target, at 0-based
        /// ToRowIndex - 1, must be a register row; a bitfield row as target cancels the move.
        /// </summary>
        public void OnTreeRegisterOrderChanged(int FromRowIndex, int ToRowIndex)
        {
            if (BitfieldDataSource == null)
            {
                return;
            }
            // No need to do anything if it's same row
            if (FromRowIndex == ToRowIndex) return;

            if (BitfieldDataSource[ToRowIndex - 1].IndentLevel > 0)
            {
                // Only Bitfield Parent can be moved.
                return;
            }

            // ToIndex starts at FromRowIndex, is raised by the number of register rows at 0-based
            // indexes FromRowIndex - 1 through ToRowIndex - 1, then lowered by one. With From 2,
            // To 5 and register rows at 1, 3 and 4, this gives 2 + 3 - 1 = 4, so MoveRegister
            // moves index 1 to 3.
            if (FromRowIndex < ToRowIndex)
            {
                int FromIndex = FromRowIndex;

                int ToIndex = FromIndex;

                for (int index = (FromRowIndex - 1); index < ToRowIndex; index++)
                {
                    if (BitfieldDataSource.IsParent(index))
                    {
                        ToIndex++;
                    }
                }

                ToIndex--;

                xmlCoWorker.MoveRegister(ConfigurationName, FromIndex - 1, ToIndex - 1, false);
            }
            else
            {
                int FromIndex = FromRowIndex;
                int ToIndex = FromIndex;

                // Here the count runs over 0-based indexes FromRowIndex - 1 down to ToRowIndex +
                // 1, and each register row lowers ToIndex by one. With From 5, To 2 and register
                // rows at 4 and 3, ToIndex goes 5, 4, 3, then 2, so index 4 moves to 1.
                for (int index = (FromRowIndex - 1); index > ToRowIndex; index--)
                {
                    if (BitfieldDataSource.IsParent(index))
                    {
                        ToIndex--;
                    }
                }

                ToIndex--;

                xmlCoWorker.MoveRegister(ConfigurationName, FromIndex - 1, ToIndex - 1, true);
            }

            // Layout is refreshed first, then the helper moves the visible item so the tree shows
            // the new order without a rebuild.
            ReCalculateRegisterArea();

            // Sync the order on Syncfusion Datasource
            OnTreeRegisterOrderChangedHelper(FromRowIndex, ToRowIndex);
        }

        private void OnTreeRegisterOrderChangedHelper(int FromRowIndex, int ToRowIndex)
        {
            // Converts 1-based rows to the data source's 0-based visible positions.
            BitfieldDataSource.MoveVisibleItem(FromRowIndex - 1, ToRowIndex - 1);
        }

        /// <summary>
        /// Looks up the row's own label rather than its owning register. A read is issued only when
        /// that label names a register in the current set, which holds for register rows.
        /// </summary>
        public void UpdateBitfieldCellValue(int Row)
        {
            // Get Name of the register
            string RegisterName = GetBitfieldLabel(Row, false);

            RegisterInfo myRegInfo = null;

            if (RegisterSet.GetRegisterInfo(RegisterName, ref myRegInfo))
            {
                RegisterSet.ReadRegister(myRegInfo.ID);
            }
        }

        public void SetBitfieldImageIndex(int Row, int ImageIndex)
        {
            if (BitfieldDataSource != null)
            {
                // RecalculateData is needed after the expand state changes, so visible rows and
                // counts follow the new state.
                BitfieldDataSource[Row].ExpandState = ImageIndex;
                BitfieldDataSource.RecalculateData();
            }
        }

        public bool SetBitfieldRegColWidth(int Width)
        {
            // Returns whatever XMLCoWorker reports for storing the width under the current node
            // path.
            return xmlCoWorker.SetBitfieldColWidth(this.ConfigurationName, Width);
        }

        // Bitfield write
        public void SetBitfieldValue(int Row, string Value)
        {
            // Register rows write the entered text as the whole register value, with binary
            // converted to hex first. Bitfield rows update their own cached texts, rebuild the
            // register's full bit string from the row and its sibling bitfields, and write that
            // string as hex.
            if (BitfieldDataSource != null)
            {
                if (BitfieldDataSource.IsParent(Row))
                {
                    // Set the whole value
                    string CurRegName = BitfieldDataSource[Row].Label;
                    RegisterSet.WriteRegister(CurRegName,
                        (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) ?
                        BaseConverter.FromULongToHEXString(BaseConverter.FromBinStringToULong(Value)) : Value);
                    return;
                }
                else
                {
                    RegisterInfo RegInfo = null;

                    string CurBitName = BitfieldDataSource[Row].Label;
                    string CurRegName = GetBitfieldId(Row);

                    StringCollection ChoiceList = BitfieldDataSource[Row].ChoiceList;
                    // For enum bitfields the entry is an enum name and is replaced by that entry's
                    // value. In binary display the value is parsed as decimal and turned into a
                    // binary string; if parsing fails, the value is kept. An entry that matches no
                    // enum name is used as typed.
                    if (ChoiceList != null)
                    {
                        RegisterSet.GetRegisterInfo(CurRegName, ref RegInfo);

                        if (RegInfo != null)
                        {
                            for (int index1 = 0; index1 < RegInfo.Bitfield.Length; index1++)
                            {
                                if (RegInfo.Bitfield[index1].Name == CurBitName)
                                {
                                    for (int index2 = 0; index2 < RegInfo.Bitfield[index1].Enum.Length; index2++)
                                    {
                                        if (RegInfo.Bitfield[index1].Enum[index2].Name == Value)
                                        {
                                            Value = RegInfo.Bitfield[index1].Enum[index2].Value;
                                            try
                                            {
                                                if (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) //Value is dec and needs to be bin to FromStringToULong will work below
                                                {
                                                    Value = BaseConverter.FromULongToBINString(ulong.Parse(Value));
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    Trace.WriteLine("Consturcting bitfield values...");

                    string ConstructedValue = "";

                    // Every value text of the row is refreshed from one number. That number is
                    // read as binary in binary display and through FromStringToULong otherwise.
                    BitfieldDataSource[Row].HexValue = BaseConverter.FromULongToHEXString(
                        (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) ?
                        BaseConverter.FromBinStringToULong(Value) : BaseConverter.FromStringToULong(Value));
                    BitfieldDataSource[Row].OctValue = BaseConverter.FromULongToOCTString(
                        (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) ?
                        BaseConverter.FromBinStringToULong(Value) : BaseConverter.FromStringToULong(Value));
                    BitfieldDataSource[Row].DecValue = BaseConverter.FromULongToDECString(
                        (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) ?
                        BaseConverter.FromBinStringToULong(Value) : BaseConverter.FromStringToULong(Value));
                    BitfieldDataSource[Row].TIHexValue = BaseConverter.FromULongToTIHEXString(
                        (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) ?
                        BaseConverter.FromBinStringToULong(Value) : BaseConverter.FromStringToULong(Value));
                    BitfieldDataSource[Row].BinValue = BaseConverter.FromULongToBINString(
                        (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) ?
                        BaseConverter.FromBinStringToULong(Value) : BaseConverter.FromStringToULong(Value));
                    BitfieldDataSource[Row].FloatValue = BaseConverter.FromULongToFLOATString(
                        (DisplayRadix == RegisterWindowEnum.DisplayRadix.BIN) ?
                        BaseConverter.FromBinStringToULong(Value) : BaseConverter.FromStringToULong(Value));

                    // Find Parent index
                    int ParentIndex = Row;
                    // Walks up to the owning register row, then steps to its first bitfield row. A
                    // register row above Row is required for this walk to stop.
                    while (!BitfieldDataSource.IsParent(ParentIndex))
                    {
                        ParentIndex--;
                    }

                    ParentIndex++;

                    RegInfo = null;

                    RegisterSet.GetRegisterInfo(CurRegName, ref RegInfo);

                    // Starts from RegInfo.BitLength zeros, so bits not covered by any visible
                    // bitfield row are written as zero.
                    ConstructedValue = ConstructedValue.PadLeft(RegInfo.BitLength, '0');

                    string CurBitValue = "";

                    // Splices each sibling's binary text into the string, whose rightmost
                    // character is bit 0. For example, a field with BitStartPos 4, BitLength 3 and
                    // value 101 in an 8-bit register lands at index 8 - 4 - 3 = 1, giving
                    // 01010000. The walk stops at the next register row or at VisibleRowCount.
                    while (BitfieldDataSource.VisibleRowCount > ParentIndex &&
                        (BitfieldDataSource.IsParent(ParentIndex) == false))
                    {
                        //From the register info
                        int TheLength = 0;
                        // A bitfield name not found in RegInfo leaves TheLength at 0, and the
                        // row's binary text is then inserted without padding.
                        for (int index1 = 0; index1 < RegInfo.Bitfield.Length; index1++)
                        {
                            if (BitfieldDataSource[ParentIndex].Label == RegInfo.Bitfield[index1].Name)
                            {
                                TheLength = RegInfo.Bitfield[index1].Length;
                                break;
                            }
                        }
                        CurBitValue = BitfieldDataSource[ParentIndex].BinValue.PadLeft(TheLength, '0');
                        int TheIndex = BitfieldDataSource[ParentIndex].BitStartPos;
                        int TheLen = BitfieldDataSource[ParentIndex].BitLength;
                        int StringIndex = ConstructedValue.Length - TheIndex - TheLen;
                        ConstructedValue = ConstructedValue.Remove(StringIndex, TheLen);
                        ConstructedValue = ConstructedValue.Insert(StringIndex, CurBitValue);
                        Trace.Write(BitfieldDataSource[ParentIndex].Label);
                        Trace.Write(" \t\t" + BitfieldDataSource[ParentIndex].HexValue);
                        Trace.WriteLine("\t\t @ " + BitfieldDataSource[ParentIndex].BinValue.PadLeft(TheLength, '0'));
                        ParentIndex++;
                    }

                    Trace.WriteLine("Constructed bitfield value = " + ConstructedValue);

                    // Leading zeros are trimmed before the binary string is turned into a number
                    // and written to the register as hex.
                    ConstructedValue = ConstructedValue.TrimStart('0');

                    RegisterSet.WriteRegister(CurRegName, BaseConverter.FromULongToHEXString((BaseConverter.FromBinStringToULong(ConstructedValue))));

                    return;
                }
            }
        }

        /// <summary>
        /// Recomputes the layout fields and RegColWidthAr for the current node and client width.
        /// Every cell-to-register mapping depends on them, so this runs after selection, resize,
        /// width changes and reorders. Does nothing without an XML worker.
        /// </summary>
        private void ReCalculateRegisterArea()
        {
            if (xmlCoWorker == null)
            {
                return;
            }

            RegCount = xmlCoWorker.GetNumOfRegister(ConfigurationName);

            RegNumFullCol = 0;
            RegNumPartialCol = 0;
            RegPartialColCount = 0;
            RegFullColCount = 0;

            if (useNewMethod == true)
            {
                // Calculate the number of regs to display
                RegColWidthAr.Clear();
                int ColCounter = 0;
                int TotalWidth = 0;
                int i = 0;
                
                // Adds the stored column widths for as long as one more default-width column would
                // still fit. With a client width of 700 and 150 per column, the totals are 150,
                // 300, 450 and 600. The fourth ends the loop because 600 + 150 > 700, giving 4
                // columns.
                while (true)
                {
                    int colWidth = xmlCoWorker.getRegisterColWidth(ConfigurationName, i);
                    TotalWidth += colWidth;
                    ColCounter++;
                    RegColWidthAr.Add(colWidth);
                    if (TotalWidth + DefaultColWidth > RegClientWidth)
                        break;
                    i++;
                }

                // Now round up the number of colums to the lower even numbers to match the logic set up in rest of this code
                ColCounter = ColCounter - (ColCounter % 2);
                // Rounds down to whole name/value pairs and keeps at least one pair, so a
                // zero-width client still gets columns 1 and 2. It also keeps ColCounter / 2 at
                // one or more for the modulo below.
                if (ColCounter <= 0) ColCounter = 2;
                
                // for full cols
                if ((RegCount % (ColCounter / 2)) == 0)
                {
                    // When the register count divides evenly by the number of pairs, all pairs are
                    // full; otherwise the last pair becomes the partial pair. With 4 columns, 10
                    // registers give 2 full pairs, while 11 give 1 full pair and 1 partial pair.
                    RegNumFullCol = ColCounter;
                    // No partial cols
                    RegNumPartialCol = 0;
                }
                else
                {
                    // Make full cols one shorter in order to leave room for partial cols.
                    RegNumFullCol = ColCounter - 2;
                    // Make the 2 partial columns one shorter then full cols so that last column can show regs
                    RegNumPartialCol = 2;
                }

                // This is trimming extra columns that would show no registers;
                double myColCount = RegNumFullCol + RegNumPartialCol;    // # of cols
                myColCount = myColCount / 2;                            // 1/2 of # of cols
                // Rows per full pair is the register count over all pairs, rounded up. For
                // example, 11 registers over 2 pairs gives 6 rows, leaving 11 - 6*2/2 = 5 for the
                // partial pair; 10 over 2 gives 5 rows and no partial registers.
                double originalRowCount = RegCount / myColCount;

                // This is how many regs to display per col
                RegFullColCount = (int)Math.Ceiling(originalRowCount);

                // How many regs are in final partial col
                RegPartialColCount = RegCount - (RegFullColCount * RegNumFullCol/2);

                // The per-register search below runs only when useNewMethod is false.
                return;
            }

            // Tries 1, 2, 3 and more rows per pair: index is the row count, giving RegCount /
            // index full pairs and RegCount % index registers in a partial pair. For example, 7
            // registers at 2 rows give 3 full pairs and a partial pair of 1. The first row count
            // whose widest names and values fit is kept; if none fits, the last one tried (a
            // single pair holding every register) remains.
            for (int index = 1; index <= RegCount; index++)
            {
                RegNumFullCol = RegCount / index;
                RegPartialColCount = RegCount % index;
                RegFullColCount = (RegCount - RegPartialColCount) / RegNumFullCol;
                RegNumPartialCol = (RegPartialColCount > 0) ? 2 : 0;
                RegNumFullCol = 2 * RegNumFullCol;

                if (IsConfigurationValid(RegClientWidth, RegNumFullCol,
                    RegFullColCount, RegNumPartialCol, RegPartialColCount))
                {
                    break;
                }
            }

            // Arrange RegColWidthAr

            int RegIndexStart = 0; // Name Start
            int RegIndexEnd = 0; // Name End
            int Width = 0; // Col Width

            RegColWidthAr.Clear();
            // Each full pair's name and value widths are the widest stored per-register widths in
            // that pair's index range. With 5 rows, the second pair covers indexes 5 to 9.
            for (int index = 1; index <= (RegNumFullCol / 2); index++)
            {
                RegIndexStart = RegIndexEnd;
                RegIndexEnd = (RegFullColCount * index);

                // Add Name Col Width
                ArrayList WidthAr = new ArrayList();
                for (int Col = RegIndexStart; Col < RegIndexEnd; Col++)
                {
                    int TempWidth = xmlCoWorker.GetRegisterNameColWidth(ConfigurationName, Col);
                    WidthAr.Add(TempWidth);
                }

                Width = MaxArraySize(WidthAr);

                RegColWidthAr.Add(Width);

                // Add Value Col Width
                WidthAr = new ArrayList();
                for (int Col = RegIndexStart; Col < RegIndexEnd; Col++)
                {
                    int TempWidth = xmlCoWorker.GetRegisterValueColWidth(ConfigurationName, Col);
                    WidthAr.Add(TempWidth);
                }

                Width = MaxArraySize(WidthAr);

                RegColWidthAr.Add(Width);
            }

            for (int index = 1; index <= (RegNumPartialCol / 2); index++)
            {
                // Add Name Col Width
                ArrayList WidthAr = new ArrayList();

                // The partial pair takes its widest widths from its first index through the first
                // index plus RegPartialColCount, counting down and including both ends.
                for (int Col = (((RegNumFullCol / 2) * RegFullColCount) + RegPartialColCount); Col >= ((RegNumFullCol / 2) * RegFullColCount); Col--)
                {
                    int TempWidth = xmlCoWorker.GetRegisterNameColWidth(ConfigurationName, Col);
                    WidthAr.Add(TempWidth);
                }

                Width = MaxArraySize(WidthAr);

                RegColWidthAr.Add(Width);

                // Add Value Col Width
                WidthAr = new ArrayList();
                for (int Col = (((RegNumFullCol / 2) * RegFullColCount) + RegPartialColCount); Col >= ((RegNumFullCol / 2) * RegFullColCount); Col--)
                {
                    int TempWidth = xmlCoWorker.GetRegisterValueColWidth(ConfigurationName, Col);
                    WidthAr.Add(TempWidth);
                }

                Width = MaxArraySize(WidthAr);
                RegColWidthAr.Add(Width);
            }
        }


        /// <summary>
        /// Subtracts each pair's widest name width and widest value width from Width, and fails as
        /// soon as the remainder drops below zero. It uses the same index ranges as the width
        /// arrangement in ReCalculateRegisterArea, so an accepted layout fits with those widths.
        /// </summary>
        private bool IsConfigurationValid(int Width, int NumFullCol,
            int FullColCount, int NumPartialCol, int PartialColCount)
        {
            int RegIndexStart = 0; // Name Start
            int RegIndexEnd = 0; // Name End
            int TempWidth = Width; // Col Width
            int TempMaxWidth = 0;

            for (int index = 1; index <= (NumFullCol / 2); index++)
            {
                RegIndexStart = RegIndexEnd;
                RegIndexEnd = (FullColCount * index);

                // Add Name Col Width
                ArrayList WidthAr = new ArrayList();
                for (int Col = RegIndexStart; Col < RegIndexEnd; Col++)
                {
                    int TempNameWidth = xmlCoWorker.GetRegisterNameColWidth(ConfigurationName, Col);
                    WidthAr.Add(TempNameWidth);
                }

                TempMaxWidth = MaxArraySize(WidthAr);
                TempWidth -= TempMaxWidth;

                if (TempWidth < 0)
                {
                    return false;
                }

                // Add Value Col Width
                WidthAr = new ArrayList();

                for (int Col = RegIndexStart; Col < RegIndexEnd; Col++)
                {
                    int TempValueWidth = xmlCoWorker.GetRegisterValueColWidth(ConfigurationName, Col);
                    WidthAr.Add(TempValueWidth);
                }

                TempMaxWidth = MaxArraySize(WidthAr);
                TempWidth -= TempMaxWidth;

                if (TempWidth < 0)
                {
                    return false;
                }
            }

            for (int index = 1; index <= (NumPartialCol / 2); index++)
            {
                // Add Name Col Width
                ArrayList WidthAr = new ArrayList();

                for (int Col = (((NumFullCol / 2) * FullColCount) + PartialColCount);
                    Col >= ((NumFullCol / 2) * FullColCount); Col--)
                {
                    int TempNameWidth = xmlCoWorker.GetRegisterNameColWidth(ConfigurationName, Col);
                    WidthAr.Add(TempNameWidth);
                }

                TempMaxWidth = MaxArraySize(WidthAr);
                TempWidth -= TempMaxWidth;

                if (TempWidth < 0)
                {
                    return false;
                }
                // Add Value Col Width
                WidthAr = new ArrayList();

                for (int Col = (((NumFullCol / 2) * FullColCount) + PartialColCount);
                    Col >= ((NumFullCol / 2) * FullColCount); Col--)
                {
                    int TempValueWidth = xmlCoWorker.GetRegisterValueColWidth(ConfigurationName, Col);
                    WidthAr.Add(TempValueWidth);
                }

                TempMaxWidth = MaxArraySize(WidthAr);
                TempWidth -= TempMaxWidth;

                if (TempWidth < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Largest value in a list of ints; 0 for an empty list or one that holds only negative
        /// values.
        /// </summary>
        private int MaxArraySize(System.Collections.ArrayList myArray)
        {
            int MaxVal = 0;

            for (int index = 0; index < myArray.Count; index++)
            {
                MaxVal = Math.Max(MaxVal, (int)myArray[index]);
            }

            return MaxVal;
        }

        /// <summary>
        /// Builds the tree in the node's register order. Each register with info gets a parent
        /// item, marked expandable when it has bitfields and carrying the register's value texts,
        /// followed by one child item per bitfield. Registers without info in the current set are
        /// left out of the tree.
        /// </summary>
        private void InitBitfieldDS()
        {
            int RegCount = xmlCoWorker.GetNumOfRegister(ConfigurationName);

            ArrayList Tree = new ArrayList();

            for (int index1 = 0; index1 < RegCount; index1++)
            {
                RegisterInfo RegInfo = null;

                string RegName = xmlCoWorker.GetRegisterNameByIndex(ConfigurationName, index1);

                bool GetRegInfo = this.RegisterSet.GetRegisterInfo(RegName, ref RegInfo);

                if (GetRegInfo == true)
                {
                    int BitCount = RegInfo.BitfieldCount();

                    Tree.Add(new SyncfusionEx.TreeGridDataSource.ItemType(true, (BitCount > 0),
                        RegInfo.ID, RegInfo.Alias, RegInfo.Desc, RegInfo.IsReadable, RegInfo.IsWriteable,
                        RegInfo.BitLength, RegInfo.BitStartPos, "TextBox", null, RegInfo.HexValue, RegInfo.TIHexValue,RegInfo.DecValue, RegInfo.OctValue, RegInfo.BinValue));

                    for (int index2 = 0; index2 < BitCount; index2++)
                    {
                        string BitName = RegInfo.Bitfield[index2].Name;
                        string BitDesc = RegInfo.Bitfield[index2].Desc;
                        bool BitReaderble = RegInfo.Bitfield[index2].Readable;
                        bool BitWriteable = RegInfo.Bitfield[index2].Writeable;
                        int BitLength = RegInfo.Bitfield[index2].Length;
                        int BitStartPos = RegInfo.Bitfield[index2].StartPos;

                        // Bitfields with enum entries become ComboBox rows whose choices are the
                        // enum names; the others become TextBox rows. Child value texts start
                        // empty here.
                        if (RegInfo.Bitfield[index2].Enum.Length > 0)
                        {
                            System.Collections.Specialized.StringCollection ChoiceList =
                                new System.Collections.Specialized.StringCollection();

                            for (int index3 = 0; index3 < RegInfo.Bitfield[index2].Enum.Length; index3++)
                            {
                                string EnumName = RegInfo.Bitfield[index2].Enum[index3].Name;
                                ChoiceList.Add(EnumName);
                            }

                            System.Diagnostics.Trace.Assert(ChoiceList != null && ChoiceList.Count > 0);
                            Tree.Add(new SyncfusionEx.TreeGridDataSource.ItemType(false, false,
                                BitName, BitName, BitDesc, BitReaderble,
                                BitWriteable, BitLength, BitStartPos, "ComboBox",
                                ChoiceList, "", "", "", "", ""));
                        }
                        else
                        {
                            Tree.Add(new SyncfusionEx.TreeGridDataSource.ItemType(false, false,
                                BitName, BitName, BitDesc, BitReaderble,
                                BitWriteable, BitLength, BitStartPos, "TextBox", null, "", "", "", "", ""));
                        }
                    }
                }
            }

            // The new source replaces the previous one and is passed by ref to RegisterSets, which
            // may assign the field through that reference.
            BitfieldDataSource = new TreeGridDataSource(Tree);

            registerSets.InitBitfieldDS(ref BitfieldDataSource);
        }

    }
}
