/*
 * Exercises the register window's ConfigurationManager over a test target: moving registers by
 * grid and tree drags, the bitfield tree's rows and values, field edits, and user-defined register
 * groups saved to and read back from files. Each test has a fresh RegisterTarget. Its Select opens
 * a register set, and its Server stands for the target: ChangeOnTarget simulates a change made by
 * the target, and ReadRegister shows what an edit wrote. Tree rows count from 0 and include the
 * fields of expanded registers, while grid rows count from 1. The Cells and Tree helpers flatten
 * grid and tree into space-separated names so that whole orders compare in one assertion.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using CCSAdaptor;
using RegisterWindow;
using SyncfusionEx;
using Xunit;

namespace Plugins.Tests
{
    /// <summary>
    /// Reordering, the bitfield tree, bitfield edits and user-defined groups. In "Core;CPU" the
    /// tree rows are PC, SP, A0, A1 and CSR (0), and CSR's fields MODE (bits 4-5, enum), PRI
    /// (bits 1-3) and EN (bit 0) follow it when it is expanded.
    /// </summary>
    public class RegisterBitfieldTests : IDisposable
    {
        /// <summary>
        /// CSR is the fifth tree row; once it is expanded, MODE, PRI and EN take rows 5, 6 and 7.
        /// </summary>
        private const int CsrRow = 4;
        private RegisterTarget _Target = new RegisterTarget();

        public void Dispose()
        {
            _Target.Dispose();
        }

        /// <summary>
        /// Only the odd columns are read, as these hold the names in the expected strings. Each
        /// such column is read top to bottom, so a layout spread over several columns still comes
        /// out in register order.
        /// </summary>
        private static string Cells(ConfigurationManager Manager)
        {
            string names = "";
            for (int col = 1; col <= Manager.GetRegColCount(); col += 2)
            {
                for (int row = 1; row <= Manager.GetRegRowCount(); row++)
                {
                    names += Manager.GetRegCellValue(row, col, false) + " ";
                }
            }
            return names.Trim();
        }

        /// <summary>
        /// Expanded fields appear in this string too, which is how the tests see whether fields
        /// moved with their register.
        /// </summary>
        private static string Tree(ConfigurationManager Manager)
        {
            string labels = "";
            for (int row = 0; row < Manager.GetBitfieldRowCount(); row++)
            {
                labels += Manager.GetBitfieldLabel(row, false) + " ";
            }
            return labels.Trim();
        }

        private ConfigurationManager SelectExpanded()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 620);
            manager.SetBitfieldImageIndex(CsrRow, GridItem.Expanded);
            return manager;
        }

        [Fact]
        public void GridDragMovesTheRegisterDownAndUp()
        {
            ConfigurationManager manager = SelectExpanded();

            // The first drag moves PC from first to last, and the tree follows the grid. The
            // second drag, with its final flag true, moves PC back. The last two calls are
            // expected to leave the order as it is.
            manager.OnRegisterOrderChanged(1, 1, 2, 3, false);
            Assert.Equal("SP A0 A1 CSR PC", Cells(manager));
            Assert.Equal("SP A0 A1 CSR PC", Tree(manager));

            manager.OnRegisterOrderChanged(2, 4, 1, 1, true);
            Assert.Equal("PC SP A0 A1 CSR", Cells(manager));
            Assert.Equal("PC SP A0 A1 CSR", Tree(manager));

            manager.OnRegisterOrderChanged(2, 1, 2, 2, false);
            manager.OnRegisterOrderChanged(0, 1, 2, 1, false);
            Assert.Equal("PC SP A0 A1 CSR", Cells(manager));
        }

        [Fact]
        public void TreeDragMovesTheRegisterWithItsFields()
        {
            ConfigurationManager manager = SelectExpanded();

            // Source and target here count tree rows from 1, so CsrRow + 1 names CSR. It lands
            // third, and its three fields move with it while the grid shows only the registers.
            manager.OnTreeRegisterOrderChanged(CsrRow + 1, 3);
            Assert.Equal("PC SP CSR MODE PRI EN A0 A1", Tree(manager));
            Assert.Equal("PC SP CSR A0 A1", Cells(manager));
            manager.SaveConfiguration();
            // (?s) lets the dots span lines; the saved file for this target and set must list SP,
            // CSR and A0 in this order.
            Assert.Matches("(?s)SP.*CSR.*A0", File.ReadAllText(Path.Combine(_Target.Folder, "TMS6600C2101_EMU_Core;CPU.xml")));

            // Target row 5 is MODE, a field row, and the test expects nothing to move.
            manager.OnTreeRegisterOrderChanged(1, 5);
            Assert.Equal("PC SP CSR MODE PRI EN A0 A1", Tree(manager));

            // Target row 8 is the last row, so PC goes to the end of both the tree and the grid.
            manager.OnTreeRegisterOrderChanged(1, 8);
            Assert.Equal("SP CSR MODE PRI EN A0 A1 PC", Tree(manager));
            Assert.Equal("SP CSR A0 A1 PC", Cells(manager));
        }

        [Fact]
        public void TreeRowsDescribeRegistersAndFields()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 620);
            // Two columns, and five rows while collapsed; expanding CSR adds its three field rows.
            Assert.Equal(5, manager.GetBitfieldRowCount());
            Assert.Equal(2, manager.GetBitfieldColCount());
            manager.SetBitfieldImageIndex(CsrRow, GridItem.Expanded);
            Assert.Equal(8, manager.GetBitfieldRowCount());

            // With true, A0's row shows R0, and its tooltip joins the bracketed A0 with the
            // description.
            Assert.Equal("R0", manager.GetBitfieldLabel(2, true));
            Assert.Equal("CSR", manager.GetBitfieldId(CsrRow + 1));
            Assert.Equal("CSR", manager.GetBitfieldParentLabel(CsrRow + 1));
            Assert.Equal("", manager.GetBitfieldParentLabel(CsrRow));
            Assert.Equal("SUPERVISOR", manager.GetBitfieldValue(CsrRow + 1));
            Assert.Equal("0x00000001", manager.GetBitfieldValue(CsrRow + 2));
            Assert.Equal("[A0] General register 0", manager.GetBitfieldToolTip(2, 1));
            Assert.Equal("Operating mode", manager.GetBitfieldToolTip(CsrRow + 1, 1));
            // MODE has enum values, so it edits through a ComboBox with its three names. PRI is a
            // 3-bit text field, and a register row reports length 0.
            Assert.Equal("ComboBox", manager.GetBitfieldCellType(CsrRow + 1));
            Assert.Equal(3, manager.GetBitfieldChioiceList(CsrRow + 1).Count);
            Assert.Equal("TextBox", manager.GetBitfieldCellType(CsrRow + 2));
            Assert.Equal(3, manager.GetBitfieldBitLength(CsrRow + 2));
            Assert.Equal(0, manager.GetBitfieldBitLength(CsrRow));
            Assert.True(manager.IsBitfieldRow(CsrRow + 2));
            Assert.Equal(1, manager.GetBitfieldRowIndentLevel(CsrRow + 2));
            // A field row accepts lengths up to its own width of 3. A register row accepts 40 but
            // not 0.
            Assert.True(manager.IsBitfieldLengthValid(CsrRow + 2, 3));
            Assert.False(manager.IsBitfieldLengthValid(CsrRow + 2, 4));
            Assert.True(manager.IsBitfieldLengthValid(CsrRow, 40));
            Assert.False(manager.IsBitfieldLengthValid(CsrRow, 0));

            // Binary is padded to the field's width, so PRI's value 1 reads "001". The tooltip's
            // second column gives the unpadded "1".
            manager.DisplayRadix = RegisterWindowEnum.DisplayRadix.BIN;
            Assert.Equal("001", manager.GetBitfieldValue(CsrRow + 2));
            Assert.Equal("1", manager.GetBitfieldToolTip(CsrRow + 2, 2));

            // The register column width starts at 150, and a new width is accepted and read back.
            Assert.Equal(150, manager.GetBitfieldRegColWidth());
            Assert.True(manager.SetBitfieldRegColWidth(210));
            Assert.Equal(210, manager.GetBitfieldRegColWidth());

            manager.SetBitfieldImageIndex(CsrRow, GridItem.Collapsed);
            Assert.Equal(5, manager.GetBitfieldRowCount());
        }

        [Fact]
        public void EnumFieldsShowTheirNameOrTheRadixTextOrUnknown()
        {
            ConfigurationManager manager = SelectExpanded();
            // Expanding A1 too puts its field STATE at row 4, and with the value it holds it shows
            // "??".
            manager.SetBitfieldImageIndex(3, GridItem.Expanded);

            Assert.Equal("??", manager.GetBitfieldValue(4));

            // With A1's field STATE shown too, MODE is row 6.
            _Target.Server.ChangeOnTarget("CSR", 0x33);
            // 0x33 puts 3 into MODE's bits 4-5, which matches none of its names, so the hex text
            // is shown, in red; PC's row 0 keeps the normal text color.
            Assert.Equal("0x00000003", manager.GetBitfieldValue(6));
            Assert.Equal(Color.Red, manager.GetBitfieldValueColor(6));
            Assert.Equal(SystemColors.WindowText, manager.GetBitfieldValueColor(0));
        }

        [Fact]
        public void UpdateBitfieldValueReadsTheRegisterAgain()
        {
            ConfigurationManager manager = SelectExpanded();
            // While updates are frozen, the announced change is not shown, and MODE still reads
            // SUPERVISOR.
            manager.FreezeUpdate(true, false);
            _Target.Server.ChangeOnTarget("CSR", 0x03);
            Assert.Equal("SUPERVISOR", manager.GetBitfieldValue(CsrRow + 1));

            manager.UpdateBitfieldValue(CsrRow + 1);
            // Re-reading gives 0x03, whose bits 4-5 are 0, so MODE reads USER.
            Assert.Equal("USER", manager.GetBitfieldValue(CsrRow + 1));

            _Target.Server.ChangeOnTarget("CSR", 0x23);
            // Updating the field row does not re-read the register. Updating CSR's row does: 0x23
            // gives 2 in bits 4-5, so MODE reads KERNEL.
            manager.UpdateBitfieldCellValue(CsrRow + 1);
            Assert.Equal("USER", manager.GetBitfieldValue(CsrRow + 1));
            manager.UpdateBitfieldCellValue(CsrRow);
            Assert.Equal("KERNEL", manager.GetBitfieldValue(CsrRow + 1));
        }

        [Fact]
        public void SetBitfieldValueSplicesTheFieldsIntoTheRegister()
        {
            ConfigurationManager manager = SelectExpanded();

            // Each edit changes only its own bits. KERNEL puts 2 at bits 4-5, giving 0x20, plus
            // PRI 1 (0x02) and EN 1, so 0x23. PRI 5 becomes 0x0A, so 0x2B. EN "0" in binary gives
            // 0x2A. "110" on the register row replaces the whole value with 6.
            manager.SetBitfieldValue(CsrRow + 1, "KERNEL");
            Assert.Equal(0x23UL, _Target.Server.ReadRegister("CSR"));
            manager.SetBitfieldValue(CsrRow + 2, "5");
            Assert.Equal(0x2BUL, _Target.Server.ReadRegister("CSR"));

            manager.DisplayRadix = RegisterWindowEnum.DisplayRadix.BIN;
            manager.SetBitfieldValue(CsrRow + 3, "0");
            Assert.Equal(0x2AUL, _Target.Server.ReadRegister("CSR"));
            manager.SetBitfieldValue(CsrRow, "110");
            Assert.Equal(6UL, _Target.Server.ReadRegister("CSR"));
        }

        private static RegisterCustomizeDialog.RegisterGroup Group(string Name, params string[] Registers)
        {
            RegisterCustomizeDialog.RegisterGroup group = new RegisterCustomizeDialog.RegisterGroup(Name);
            group.RegisterNameAr.AddRange(Registers);
            return group;
        }

        /// <summary>
        /// Null means the manager has no set by that name; otherwise the member ids are given in
        /// order.
        /// </summary>
        private static string Members(ConfigurationManager Manager, string Group)
        {
            RegisterSet set = null;
            if (!Manager.registerSets.GetRegisterSet(Group, ref set))
            {
                return null;
            }
            string members = "";
            for (int i = 0; i < set.GetNumOfRegisters(); i++)
            {
                string id;
                set.GetRegisterID(i, out id);
                members += id + " ";
            }
            return members.Trim();
        }

        [Fact]
        public void UserDefinedGroupsAreCreatedRenamedSyncedAndRemoved()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 620);
            RegisterCustomizeDialog.RegisterGroup watch = Group("Watch", "PC", "CSR");

            // Each call passes the full list of groups. Renaming Watch to Watched frees the old
            // name, Spare is added, and the empty list later removes Spare.
            manager.UpdateUserDefinedRegister(new ArrayList(new object[] {watch}));
            Assert.True(manager.IsUserDefinedRegisterGroup("Watch"));
            Assert.False(manager.IsUserDefinedRegisterGroup("Core;CPU"));
            Assert.Equal("PC CSR", Members(manager, "Watch"));

            watch.GroupName = "Watched";
            watch.RegisterNameAr.Remove("PC");
            watch.RegisterNameAr.Add("A0");
            manager.UpdateUserDefinedRegister(new ArrayList(new object[] {watch, Group("Spare", "SP")}));
            Assert.Null(Members(manager, "Watch"));
            Assert.Equal("CSR A0", Members(manager, "Watched"));
            Assert.True(manager.GetChildNodes("").Contains("Watched"));
            manager.OnCfgTreeSelectChanged("Watched");
            // Watched now shows CSR and A0. Row 2 of the even (value) column 2 is A0's value.
            Assert.Equal("0x00000007", manager.GetRegCellValue(2, 2, false));
            manager.SaveConfiguration();

            // Open builds a new manager from the saved files, so the groups must come back from
            // disk.
            ConfigurationManager reopened = _Target.Open();
            Assert.Equal("CSR A0", Members(reopened, "Watched"));
            Assert.Equal("SP", Members(reopened, "Spare"));
            reopened.RemoveUserDefinedRegisterGroup("Watched");
            Assert.False(reopened.IsUserDefinedRegisterGroup("Watched"));
            Assert.Null(Members(reopened, "Watched"));
            // Removing a group also deletes its saved file.
            Assert.False(File.Exists(Path.Combine(_Target.Folder, "TMS6600C2101_EMU_Watched.xml")));
            reopened.UpdateUserDefinedRegister(new ArrayList());
            Assert.Null(Members(reopened, "Spare"));
        }

        [Fact]
        public void RenamingAGroupKeepsItsWidthsAndFreesItsOldName()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 620);
            manager.UpdateUserDefinedRegister(new ArrayList(new object[] {Group("Watch", "PC", "CSR")}));
            manager.OnCfgTreeSelectChanged("Watch");
            // Width 90 for column 1 is saved under Watch; after the rename, it must follow Watched
            // even though a new group takes the name Watch.
            manager.OnColWidthsChanged(1, 90);
            manager.SaveConfiguration();

            ConfigurationManager reopened = _Target.Open();
            RegisterCustomizeDialog.RegisterGroup watched = Group("Watch", "PC", "CSR");
            watched.GroupName = "Watched";
            reopened.UpdateUserDefinedRegister(new ArrayList(new object[] {watched, Group("Watch", "SP")}));
            reopened.SaveConfiguration();

            ConfigurationManager last = _Target.Open();
            Assert.Equal("PC CSR", Members(last, "Watched"));
            Assert.Equal("SP", Members(last, "Watch"));
            last.OnCfgTreeSelectChanged("Watched");
            Assert.Equal(90, last.GetRegColWidth(1));
        }
    }
}
