/*
 * Exercises ConfigurationManager through a fresh RegisterTarget per test: each test writes
 * configuration files into the target's folder, opens a manager, drives it through its tree, size,
 * column-width and cell calls, and checks the grid, the server and the callback log. Names reads
 * the name column of every row of the one-pair layout, Sorted makes child-node lists independent
 * of order, and OnUpdate counts update events. xUnit builds the class for each test and calls
 * Dispose afterwards, which removes that test's folder. The last test checks that BaseConverter's
 * radix texts parse back to the same number.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using CCSAdaptor;
using REGISTERWINDOWLib;
using RegisterWindow;
using Xunit;

namespace Plugins.Tests
{
    /// <summary>
    /// ConfigurationManager's configuration, group tree, grid and register cells.
    /// </summary>
    public class RegisterWindowTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts with its own target and
        /// folder.
        /// </summary>
        private RegisterTarget _Target = new RegisterTarget();
        private int _Updates = 0;

        public void Dispose()
        {
            _Target.Dispose();
        }

        private static string[] Names(ConfigurationManager Manager)
        {
            string[] names = new string[Manager.GetRegRowCount()];
            // Rows and columns are 1-based; column 1 holds the name when each row holds one
            // name/value pair.
            for (int row = 1; row <= names.Length; row++)
            {
                names[row - 1] = Manager.GetRegCellValue(row, 1, false);
            }
            return names;
        }

        private void OnUpdate(object sender, EventArgs e)
        {
            _Updates++;
        }

        [Fact]
        public void ConstructionLoadsFiltersAndMergesTheConfiguration()
        {
            // cpu.xml names GONE, which the server does not define, and lists A0 before PC; the
            // test expects GONE dropped, A0 and PC first in file order, then the rest of the
            // group.
            _Target.WriteConfiguration("cpu.xml", "Core;CPU", false, "6600", "21", "01", "EMU", "A0", "GONE", "PC");
            // Old is not user-defined and matches no server set; the test expects it missing from
            // the tree.
            _Target.WriteConfiguration("old.xml", "Old", false, "6600", "21", "01", "EMU", "PC");
            // Mine is user-defined, so it becomes its own top-level group with a negative GroupID
            // and both of its registers.
            _Target.WriteConfiguration("mine.xml", "Mine", true, "6600", "21", "01", "EMU", "A0", "TCNT");

            ConfigurationManager manager = _Target.Select("Core;CPU", 300);

            // Core;CPU and Core;DMA share the Core node, which gives three top-level names.
            Assert.Equal(new string[] {"Core", "Mine", "Timer"}, Sorted(manager.GetChildNodes("")));
            Assert.Equal(new string[] {"A0", "PC", "SP", "A1", "CSR"}, Names(manager));
            RegisterSet mine = null;
            Assert.True(manager.registerSets.GetRegisterSet("Mine", ref mine));
            Assert.True(mine.GroupID < 0);
            Assert.Equal(2, mine.GetNumOfRegisters());
        }

        [Fact]
        public void TargetMatchNeedsHexSubFamilyPaddedRevisionAndType()
        {
            // Only Match should load: subfamily 0x21 is 33 in decimal, not 21, revision 1 lacks
            // the two-digit padding, and SIM differs from the emulator type.
            _Target.WriteConfiguration("decimal.xml", "Decimal", true, "6600", "33", "01", "EMU", "PC");
            _Target.WriteConfiguration("unpadded.xml", "Unpadded", true, "6600", "21", "1", "EMU", "PC");
            _Target.WriteConfiguration("sim.xml", "Sim", true, "6600", "21", "01", "SIM", "PC");
            _Target.WriteConfiguration("match.xml", "Match", true, "6600", "21", "01", "EMU", "PC");

            ArrayList top = _Target.Open().GetChildNodes("");

            Assert.Equal(new string[] {"Core", "Match", "Timer"}, Sorted(top));
        }

        private static string[] Sorted(ArrayList List)
        {
            // The cast works because every node name is a string; sorting removes any dependence
            // on the manager's order.
            string[] items = (string[])List.ToArray(typeof(string));
            Array.Sort(items);
            return items;
        }

        [Fact]
        public void GroupTreeFollowsTheSemicolonPaths()
        {
            ConfigurationManager manager = _Target.Open();
            // The worker uses the manager's register sets and the same folder, so it sees the same
            // group tree.
            XMLCoWorker worker = new XMLCoWorker(new RegisterWindowControl(TARGET_TYPE.TARGET_TYPE_EMU, 6600, 0x21, 1), _Target.Folder, manager.registerSets);

            Assert.Equal(new string[] {"CPU", "DMA"}, Sorted(manager.GetChildNodes("Core")));
            Assert.Empty(manager.GetChildNodes("Core;CPU"));
            Assert.True(worker.HasChildNode("Core"));
            // Core has the CPU and DMA groups below it, while Timer has none and is a leaf.
            Assert.False(worker.HasChildNode("Timer"));
        }

        [Fact]
        public void SelectingAGroupReadsTheVisibleRegistersThatNeedIt()
        {
            // With only PC and A0 visible and A0 marked clean, PC is the one register that
            // selecting should read.
            _Target.Visible = new ArrayList(new string[] {"PC", "A0"});
            _Target.Clean["A0"] = true;

            ConfigurationManager manager = _Target.Select("Core;CPU", 300);

            Assert.Equal("0x00008000", manager.GetRegCellValue(1, 2, false));
            // Row 2 is SP, which is not visible, and row 3 is A0, which is clean, so neither is
            // read.
            Assert.Equal(RegisterInfo.kUnknown, manager.GetRegCellValue(2, 2, false));
            Assert.Equal(RegisterInfo.kUnknown, manager.GetRegCellValue(3, 2, false));
            // Reading PC clears its dirty flag, and that is the only callback logged.
            Assert.Equal(new string[] {"PC=False"}, _Target.DirtyCalls.ToArray(typeof(string)));
            // An unknown group path throws instead of being ignored.
            Assert.Throws<ArgumentException>(delegate { manager.OnCfgTreeSelectChanged("Core;Nope"); });
        }

        [Fact]
        public void LayoutFillsFullPairsThenAPartialOne()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 300);
            Assert.Equal(2, manager.GetRegColCount());
            Assert.Equal(5, manager.GetRegRowCount());

            // At 620 two pairs fit, so five registers take ceil(5/2) = 3 rows, filled down each
            // pair first: PC, SP and A0 in the first pair, A1 and CSR in the second, which leaves
            // row 3 of the second pair blank and not a value cell.
            manager.OnRegClientSizeChanged(620, 200);
            Assert.Equal(4, manager.GetRegColCount());
            Assert.Equal(3, manager.GetRegRowCount());
            Assert.Equal("CSR", manager.GetRegCellValue(2, 3, false));
            Assert.Equal("", manager.GetRegCellValue(3, 3, false));
            Assert.False(manager.IsValueCell(3, 4));

            // At 1000 three pairs fit in 2 rows: PC and SP, then A0 and A1, then CSR at row 1,
            // column 5, over a blank cell.
            manager.OnRegClientSizeChanged(1000, 200);
            Assert.Equal(6, manager.GetRegColCount());
            Assert.Equal(2, manager.GetRegRowCount());
            Assert.Equal("CSR", manager.GetRegCellValue(1, 5, false));
            Assert.Equal("", manager.GetRegCellValue(2, 5, false));

            // A negative width still gives one pair, and rows stay 20 high.
            manager.OnRegClientSizeChanged(-5, 200);
            Assert.Equal(2, manager.GetRegColCount());
            Assert.Equal(20, manager.GetRegRowHeight(1));
        }

        [Fact]
        public void ColumnWidthIsKeptInTheGroupsXml()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 620);

            manager.OnColWidthsChanged(1, 90);

            Assert.Equal(90, manager.GetRegColWidth(1));
            // Column 9 is past the four columns; the test expects it to report the default of 150.
            Assert.Equal(150, manager.GetRegColWidth(9));
            manager.OnColWidthsChanged(4, 120);
            Assert.Equal(120, manager.GetRegColWidth(4));
            manager.SaveConfiguration();
            // The saved file is named from the target and group (family 6600, subfamily 21,
            // revision 01, type EMU, group Core;CPU), and the width of column 1 is stored as c0, a
            // 0-based index.
            Assert.Contains("c0=\"90\"", File.ReadAllText(Path.Combine(_Target.Folder, "TMS6600C2101_EMU_Core;CPU.xml")));
        }

        [Fact]
        public void CellsGiveNamesValuesTipsAndAccess()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 300);

            Assert.Equal("A0", manager.GetRegCellValue(3, 1, false));
            // Row 3 is A0; the true flag gives its alias, R0, in place of its id.
            Assert.Equal("R0", manager.GetRegCellValue(3, 1, true));
            Assert.Equal("0x00000007", manager.GetRegCellValue(3, 2, false));
            Assert.Equal(RegisterInfo.kUnknown, manager.GetRegCellValue(4, 2, false));
            // Name-cell tips put the id in brackets before the description and add (Write-only)
            // for the unreadable A1; a value cell's tip is its value text.
            Assert.Equal("[A0] General register 0", manager.GetRegCellTip(3, 1));
            Assert.Equal("[A1] General register 1 (Write-only)", manager.GetRegCellTip(4, 1));
            Assert.Equal("0x00000007", manager.GetRegCellTip(3, 2));
            Assert.Equal("A0", manager.getRegCellId(3, 2));
            Assert.True(manager.IsValueCell(3, 2));
            Assert.False(manager.IsValueCell(3, 1));
            Assert.True(manager.IsRegValueCellWriteable(3, 2));
            Assert.False(manager.IsRegValueCellReadable(4, 2));
            Assert.Throws<ArgumentException>(delegate { manager.IsRegValueCellReadable(3, 1); });
            // A value cell's length equals that of its 32-bit hex text, 0x00000007; a name cell
            // reports Int32.MaxValue.
            Assert.Equal(10, manager.GetRegisterLength(3, 2));
            Assert.Equal(Int32.MaxValue, manager.GetRegisterLength(3, 1));

            manager.DisplayRadix = RegisterWindowEnum.DisplayRadix.BIN;
            // Row 5 is CSR, a 16-bit register that holds 0x0013, so the binary text has 16 digits.
            Assert.Equal("0000000000010011", manager.GetRegCellValue(5, 2, false));
            manager.DisplayRadix = RegisterWindowEnum.DisplayRadix.DEC;
            Assert.Equal("7", manager.GetRegCellValue(3, 2, false));

            Assert.Equal(SystemColors.WindowText, manager.GetRegCellColor(3, 2));
            // Changing A0 on the target turns its value cell red, while name cells stay black.
            _Target.Server.ChangeOnTarget("A0", 8);
            Assert.Equal(Color.Red, manager.GetRegCellColor(3, 2));
            Assert.Equal(Color.Black, manager.GetRegCellColor(3, 1));
        }

        [Fact]
        public void SetRegCellValueWritesAndUpdateRegCellValueReadsAgain()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 300);

            Assert.True(manager.SetRegCellValue(3, 2, "0x1234"));
            // The write reaches the server at once, but the cell keeps its old text until
            // UpdateRegCellValue reads the register again.
            Assert.Equal(0x1234UL, _Target.Server.ReadRegister("A0"));
            Assert.Equal("0x00000007", manager.GetRegCellValue(3, 2, false));
            manager.UpdateRegCellValue(3, 2);
            Assert.Equal("0x00001234", manager.GetRegCellValue(3, 2, false));

            manager.DisplayRadix = RegisterWindowEnum.DisplayRadix.BIN;
            // Input is parsed in the current radix, so 101 in binary writes 5.
            Assert.True(manager.SetRegCellValue(3, 2, "101"));
            Assert.Equal(5UL, _Target.Server.ReadRegister("A0"));

            // Writes fail on a name cell, on row 6 past the five registers, and on a 17-bit value
            // for the 16-bit CSR.
            Assert.False(manager.SetRegCellValue(3, 1, "1"));
            Assert.False(manager.SetRegCellValue(6, 2, "1"));
            Assert.False(manager.SetRegCellValue(5, 2, "10000000000000000"));
        }

        [Fact]
        public void SaveWritesOnlyTheFilesThatChanged()
        {
            // cpu.xml matches the target, and its text is kept so the test can show that saving
            // leaves it untouched.
            _Target.WriteConfiguration("cpu.xml", "Core;CPU", false, "6600", "21", "01", "EMU", "PC", "SP", "A0", "A1", "CSR");
            string cpuText = File.ReadAllText(Path.Combine(_Target.Folder, "cpu.xml"));
            ConfigurationManager manager = _Target.Select("Core;DMA", 300);

            // With nothing changed, saving adds no file, and cpu.xml stays the only one.
            manager.SaveConfiguration();
            Assert.Single(Directory.GetFiles(_Target.Folder));

            // A width change in Core;DMA makes that group need saving, so one file named for it is
            // added.
            manager.OnColWidthsChanged(1, 200);
            manager.SaveConfiguration();
            Assert.Equal(2, Directory.GetFiles(_Target.Folder).Length);
            Assert.True(File.Exists(Path.Combine(_Target.Folder, "TMS6600C2101_EMU_Core;DMA.xml")));
            Assert.Equal(cpuText, File.ReadAllText(Path.Combine(_Target.Folder, "cpu.xml")));
        }

        [Fact]
        public void TargetChangesUpdateUnlessFrozen()
        {
            ConfigurationManager manager = _Target.Select("Core;CPU", 300);
            manager.OnRegisterUpdateEvent += new ConfigurationManager.OnRegisterUpdateHandler(OnUpdate);

            // A target change to a shown register raises one update event and refreshes its cell.
            _Target.Server.ChangeOnTarget("PC", 0x8004);
            Assert.Equal(1, _Updates);
            Assert.Equal("0x00008004", manager.GetRegCellValue(1, 2, false));

            // While frozen, changes raise no event and the cells keep their old text; DMA_SRC,
            // outside the visible list, is still marked dirty through the callback.
            manager.FreezeUpdate(true, false);
            _Target.Server.ChangeOnTarget("PC", 0x8008);
            _Target.Server.ChangeOnTarget("DMA_SRC", 0x10);
            Assert.Equal(1, _Updates);
            Assert.Equal("0x00008004", manager.GetRegCellValue(1, 2, false));
            Assert.True(_Target.DirtyCalls.Contains("DMA_SRC=True"));

            // Unfreezing with the second argument true refreshes the cells and picks up the change
            // to PC made while frozen.
            manager.FreezeUpdate(false, true);
            Assert.Equal("0x00008008", manager.GetRegCellValue(1, 2, false));
        }

        [Fact]
        public void RadixTextsReadBack()
        {
            // Zero, a small value, a float bit pattern and the 32-bit maximum must each parse back
            // unchanged from every text form.
            foreach (ulong value in new ulong[] {0, 7, 0x3FC00000, 0xFFFFFFFF})
            {
                Assert.Equal(value, BaseConverter.FromStringToULong(BaseConverter.FromULongToHEXString(value)));
                Assert.Equal(value, BaseConverter.FromStringToULong(BaseConverter.FromULongToTIHEXString(value)));
                Assert.Equal(value, BaseConverter.FromStringToULong(BaseConverter.FromULongToDECString(value)));
                Assert.Equal(value, BaseConverter.FromStringToULong(BaseConverter.FromULongToOCTString(value)));
                Assert.Equal(value, BaseConverter.FromBinStringToULong(BaseConverter.FromULongToBINString(value)));
            }
            // 0x3FC00000 and 0x3F800000 are the single-precision bit patterns of 1.5 and 1.0, so
            // float text shows the number and parses back to the same bits.
            Assert.Equal("1.5", BaseConverter.FromULongToFLOATString(0x3FC00000));
            Assert.Equal(0x3F800000UL, BaseConverter.FromStringToULong(BaseConverter.FromULongToFLOATString(0x3F800000)));
            Assert.Equal(0UL, BaseConverter.FromBinStringToULong(""));
        }
    }
}
