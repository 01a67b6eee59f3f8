/*
 * Defines three register sets and their registers on a RegisterServer and builds a
 * ConfigurationManager over a RegisterWindowControl. It then drives the manager in sequence:
 * selecting a group, editing cells, freezing updates, expanding CSR's bitfields, dragging a
 * register, creating and renaming a user-defined group, and saving. The Program instance is the
 * cell callback: _Visible lists the registers reported as on screen, and _Clean records the
 * registers that need no refresh. Grid rows and columns count from 1, bitfield rows from 0. Later
 * printouts depend on the edits made before them, so the steps must keep their order.
 */
using System;
using System.Collections;
using System.IO;
using REGISTERWINDOWLib;
using RegisterWindow;
using Stubs;

namespace RegisterExample
{
    /// <summary>
    /// Does the register window host's part: a target (family 6600, subfamily 0x21, revision 1,
    /// emulator) with a few register sets from the stand-in register server, the cell callback,
    /// and the calls the window makes. Argument: the configuration folder.
    /// </summary>
    class Program : IRegisterCellCallback
    {
        /// <summary>
        /// Filled once with the Core;CPU registers and not changed when another group is selected
        /// later.
        /// </summary>
        private ArrayList _Visible = new ArrayList();
        /// <summary>
        /// A key present means the register is clean. A register never marked clean always reports
        /// that an update is required.
        /// </summary>
        private Hashtable _Clean = new Hashtable();

        public ArrayList getVisibleRegisters() { return _Visible; }
        public bool isRegisterUpdateRequired(string RegisterID) { return !_Clean.Contains(RegisterID); }

        public void setRegisterDirty(string RegisterID, bool Dirty)
        {
            if (Dirty)
            {
                // Hashtable.Remove does nothing for a key that is not present, so marking an
                // unknown register dirty is harmless.
                _Clean.Remove(RegisterID);
            }
            else
            {
                _Clean[RegisterID] = true;
            }
        }

        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: RegisterExample <configuration folder>");
                return 1;
            }
            string folder = args[0];
            // Does nothing if the folder already exists, so saved files from earlier runs may
            // remain there.
            Directory.CreateDirectory(folder);

            RegisterServer server = new RegisterServer();
            // A semicolon in a set name is a level of the group tree: Core gets CPU and DMA
            // beneath it, and Timer stands at the top level.
            server.AddRegisterSet("Core;CPU", "PC", "SP", "A0", "A1", "CSR");
            server.AddRegisterSet("Core;DMA", "DMA_SRC", "DMA_DST", "DMA_CNT");
            server.AddRegisterSet("Timer", "TCNT", "TPRD");
            server.DefineRegister("PC", "PC", "Program counter", 32, 0x8000);
            server.DefineRegister("SP", "SP", "Stack pointer", 32, 0x2000FFF0);
            server.DefineRegister("A0", "R0", "General register 0", 32, 7);
            server.DefineRegister("A1", "R1", "General register 1", 32, 0);
            server.DefineRegister("CSR", "CSR", "Control status", 16, 0x0013)
                .AddField("MODE", "Operating mode", 4, 2, "USER", "0", "SUPERVISOR", "1", "KERNEL", "2");
            server.GetRegisterDefinition("CSR").AddField("PRI", "Priority", 1, 3);
            server.GetRegisterDefinition("CSR").AddField("EN", "Global enable", 0, 1);
            server.DefineRegister("DMA_SRC", "DMA_SRC", "DMA source", 32, 0x1000);
            server.DefineRegister("DMA_DST", "DMA_DST", "DMA destination", 32, 0x2000);
            server.DefineRegister("DMA_CNT", "DMA_CNT", "DMA count", 16, 64);
            // DefineRegister returns the definition, so TCNT is made read-only in the same
            // statement.
            server.DefineRegister("TCNT", "TCNT", "Timer count", 32, 12345).Writeable = false;
            server.DefineRegister("TPRD", "TPRD", "Timer period", 32, 50000);

            Program host = new Program();
            RegisterWindowControl control = new RegisterWindowControl(TARGET_TYPE.TARGET_TYPE_EMU, 6600, 0x21, 1);
            ConfigurationManager manager = new ConfigurationManager(control, server, folder, host);
            manager.OnRegisterUpdateEvent += new ConfigurationManager.OnRegisterUpdateHandler(OnRegisterUpdate);

            Console.WriteLine("group tree:");
            PrintTree(manager, "", "  ");

            string group = "Core;CPU";
            RegisterSet set = null;
            manager.registerSets.GetRegisterSet(group, ref set);
            // The set's register IDs go into _Visible before the group is selected, so the
            // callback already reports them as visible when the manager loads it.
            for (int i = 0; i < set.GetNumOfRegisters(); i++)
            {
                string id;
                set.GetRegisterID(i, out id);
                host._Visible.Add(id);
            }
            manager.OnCfgTreeSelectChanged(group);
            // The size is given before the first PrintGrid, so the manager has a client size when
            // it reports rows, columns and widths.
            manager.OnRegClientSizeChanged(620, 100);
            Console.WriteLine("selected " + group);
            PrintGrid(manager);

            // Row 3, column 2 is the value cell of the first name/value pair in the third grid
            // row.
            Console.WriteLine("write 0x1234 to the value cell at row 3, column 2 (" + manager.getRegCellId(3, 2) + ")");
            manager.SetRegCellValue(3, 2, "0x1234");
            PrintGrid(manager);
            // The grid printed before this call shows the written text; the one printed after
            // shows the value read back.
            manager.UpdateRegCellValue(3, 2);
            Console.WriteLine("after reading it again:");
            PrintGrid(manager);

            string first = manager.getRegCellId(1, 2);
            Console.WriteLine("frozen, the target changes " + first + " to 0x8004");
            // The register is changed on the target while updates are frozen, and the cell is
            // printed. After unfreezing with the second argument true it is printed again, so the
            // two outputs can be compared.
            manager.FreezeUpdate(true, false);
            server.ChangeOnTarget(first, 0x8004);
            Console.WriteLine("  " + first + " shows " + manager.GetRegCellValue(1, 2, false));
            manager.FreezeUpdate(false, true);
            Console.WriteLine("  unfrozen: " + first + " shows " + manager.GetRegCellValue(1, 2, false));
            server.ChangeOnTarget(first, 0x8008);

            Console.WriteLine("bitfield tree, CSR expanded:");
            // CSR's bitfield row depends on how many registers come before it, so it is found by
            // label. The loop has no other end, so it assumes some row is labeled CSR.
            int csrRow = 0;
            while (manager.GetBitfieldLabel(csrRow, false) != "CSR")
            {
                csrRow++;
            }
            // Expanding makes CSR's fields visible rows directly after it, so csrRow + 1 is its
            // first field row, which the code takes to be MODE.
            manager.SetBitfieldImageIndex(csrRow, SyncfusionEx.GridItem.Expanded);
            PrintBitfields(manager);
            Console.WriteLine("set CSR.MODE to KERNEL and read CSR again:");
            // The value is given as one of the field's choice labels, then read back from the
            // register.
            manager.SetBitfieldValue(csrRow + 1, "KERNEL");
            manager.UpdateBitfieldValue(csrRow + 1);
            PrintBitfields(manager);

            Console.WriteLine("drag " + manager.getRegCellId(1, 1) + " (row 1, column 1) onto " + manager.getRegCellId(2, 3) + " (row 2, column 3):");
            // Both views are printed afterwards to show the order after the drag in the grid and
            // in the bitfield tree.
            manager.OnRegisterOrderChanged(1, 1, 2, 3, false);
            PrintGrid(manager);
            PrintBitfields(manager);

            Console.WriteLine("create the user-defined group Watch (PC, CSR), then rename it Watched and add A0:");
            RegisterCustomizeDialog.RegisterGroup watch = new RegisterCustomizeDialog.RegisterGroup("Watch");
            watch.RegisterNameAr.AddRange(new string[] {"PC", "CSR"});
            manager.UpdateUserDefinedRegister(new ArrayList(new object[] {watch}));
            PrintTree(manager, "", "  ");
            // The same group object is changed and passed again, so the second call sees the new
            // name and three registers.
            watch.GroupName = "Watched";
            watch.RegisterNameAr.Add("A0");
            manager.UpdateUserDefinedRegister(new ArrayList(new object[] {watch}));
            PrintTree(manager, "", "  ");
            manager.OnCfgTreeSelectChanged("Watched");
            Console.WriteLine("selected Watched, a user-defined group: " + manager.IsUserDefinedRegisterGroup("Watched"));
            PrintGrid(manager);
            // Core;CPU is selected again before the column width is changed and the configuration
            // saved.
            manager.OnCfgTreeSelectChanged(group);

            manager.OnColWidthsChanged(1, 120);
            // Only XML files written since one second before saving are printed, which skips older
            // files left in the folder. The margin lets a timestamp that is slightly earlier than
            // this moment still count.
            DateTime before = DateTime.Now.AddSeconds(-1);
            manager.SaveConfiguration();
            Console.WriteLine("saved:");
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                if (File.GetLastWriteTime(file) >= before)
                {
                    Console.WriteLine("  " + Path.GetFileName(file));
                    // Each line of the file is indented under its name.
                    Console.WriteLine("    " + File.ReadAllText(file).Replace("\n", "\n    "));
                }
            }
            return 0;
        }

        private static void OnRegisterUpdate(object sender, EventArgs e)
        {
            ConfigurationManager manager = (ConfigurationManager)sender;
            // Always reports row 1, column 2, the first value cell, whichever register changed.
            Console.WriteLine("  update event: " + manager.getRegCellId(1, 2) + " shows " + manager.GetRegCellValue(1, 2, false));
        }

        private static void PrintTree(ConfigurationManager manager, string path, string indent)
        {
            foreach (string child in manager.GetChildNodes(path))
            {
                // Paths are joined with semicolons like the set names; the empty path yields the
                // top-level nodes.
                string childPath = (path.Length > 0) ? path + ";" + child : child;
                // A node with no children is a group that holds registers, for example CPU under
                // Core.
                Console.WriteLine(indent + child + (manager.GetChildNodes(childPath).Count > 0 ? "" : " (group)"));
                PrintTree(manager, childPath, indent + "  ");
            }
        }

        private static void PrintBitfields(ConfigurationManager manager)
        {
            for (int row = 0; row < manager.GetBitfieldRowCount(); row++)
            {
                // Registers are indented 2 spaces and fields 4, from IndentLevel 0 and 1.
                string label = "".PadLeft(2 + 2 * manager.GetBitfieldRowIndentLevel(row)) + manager.GetBitfieldLabel(row, true);
                string choices = (manager.GetBitfieldChioiceList(row) != null) ? " of " + string.Join("/", ToArray(manager.GetBitfieldChioiceList(row))) : "";
                // The bit length and owning register are printed only for field rows.
                Console.WriteLine(label.PadRight(14) + manager.GetBitfieldValue(row).PadRight(12) + manager.GetBitfieldCellType(row) + choices
                    + (manager.IsBitfieldRow(row) ? ", " + manager.GetBitfieldBitLength(row) + " bits of " + manager.GetBitfieldParentLabel(row) : "")
                    + ", tip: " + manager.GetBitfieldToolTip(row, 1));
            }
        }

        private static string[] ToArray(System.Collections.Specialized.StringCollection Strings)
        {
            string[] array = new string[Strings.Count];
            Strings.CopyTo(array, 0);
            return array;
        }

        private static void PrintGrid(ConfigurationManager manager)
        {
            Console.Write("  " + manager.GetRegRowCount() + " rows, " + manager.GetRegColCount() + " columns, widths");
            for (int col = 1; col <= manager.GetRegColCount(); col++)
            {
                Console.Write(" " + manager.GetRegColWidth(col));
            }
            Console.WriteLine();
            for (int row = 1; row <= manager.GetRegRowCount(); row++)
            {
                Console.Write("  ");
                // Columns come in pairs: each odd column holds a name and the next holds its
                // value. Pairs with an empty name, such as those past the last register in a row,
                // are skipped.
                for (int col = 1; col <= manager.GetRegColCount(); col += 2)
                {
                    string name = manager.GetRegCellValue(row, col, true);
                    if (name.Length == 0)
                    {
                        continue;
                    }
                    // Colors are compared by ToArgb because Color equality also compares how the
                    // color was made, so a red built from its ARGB value would not equal
                    // Color.Red.
                    string red = (manager.GetRegCellColor(row, col + 1).ToArgb() == System.Drawing.Color.Red.ToArgb()) ? " (changed)" : "";
                    Console.Write((name + " = " + manager.GetRegCellValue(row, col + 1, false) + red).PadRight(34));
                }
                Console.WriteLine();
            }
        }
    }
}
