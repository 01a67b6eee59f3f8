/*
 * Builds a fake register target for the window tests: a temporary configuration folder, a
 * RegisterServer stub loaded with three register sets and their definitions, and the cell callback
 * that the ConfigurationManager calls back into. Open and Select build a manager over that server
 * and folder, with this object as the callback, so tests change Visible, Clean or the server and
 * then watch the manager. Clean and DirtyCalls are shared state: setRegisterDirty logs each call
 * in DirtyCalls and adds or removes the id in Clean, which isRegisterUpdateRequired then reads.
 * Dispose deletes the folder.
 */
using System;
using System.Collections;
using System.IO;
using REGISTERWINDOWLib;
using RegisterWindow;
using Stubs;

namespace Plugins.Tests
{
    /// <summary>
    /// A target for the register window tests: family 6600, subfamily 0x21, revision 1, emulator,
    /// with the sets "Core;CPU", "Core;DMA" and "Timer", a configuration folder of its own, and
    /// the host's cell callback (visible registers, dirty flags).
    /// </summary>
    public class RegisterTarget : IRegisterCellCallback, IDisposable
    {
        /// <summary>
        /// A new Guid per instance gives each target a folder of its own, so tests do not see each
        /// other's configuration files.
        /// </summary>
        public string Folder = Path.Combine(Path.GetTempPath(), "regcfg-" + Guid.NewGuid().ToString("N"));
        public RegisterServer Server = new RegisterServer();
        /// <summary>
        /// Register ids the callback reports as on screen; tests replace this list before Select to
        /// control which registers get read.
        /// </summary>
        public ArrayList Visible = new ArrayList();
        /// <summary>
        /// Ids marked as not needing an update; an absent id needs one, so a fresh target reports
        /// every register as needing a read.
        /// </summary>
        public Hashtable Clean = new Hashtable();
        public ArrayList DirtyCalls = new ArrayList();

        public RegisterTarget()
        {
            Directory.CreateDirectory(Folder);
            Server.AddRegisterSet("Core;CPU", "PC", "SP", "A0", "A1", "CSR");
            Server.AddRegisterSet("Core;DMA", "DMA_SRC", "DMA_CNT");
            Server.AddRegisterSet("Timer", "TCNT");
            Server.DefineRegister("PC", "PC", "Program counter", 32, 0x8000);
            Server.DefineRegister("SP", "SP", "", 32, 0x2000FFF0);
            Server.DefineRegister("A0", "R0", "General register 0", 32, 7);
            // A1 is defined but unreadable; the tests expect its value cell to show unknown and
            // its tip to say write-only.
            Server.DefineRegister("A1", "R1", "General register 1", 32, 0).Readable = false;
            Server.GetRegisterDefinition("A1").AddField("STATE", "", 0, 1, "OFF", "0", "ON", "1");
            Server.DefineRegister("CSR", "CSR", "Control status", 16, 0x0013)
                .AddField("MODE", "Operating mode", 4, 2, "USER", "0", "SUPERVISOR", "1", "KERNEL", "2");
            Server.GetRegisterDefinition("CSR").AddField("PRI", "Priority", 1, 3);
            Server.GetRegisterDefinition("CSR").AddField("EN", "Global enable", 0, 1);
            Server.DefineRegister("DMA_SRC", "DMA_SRC", "DMA source", 32, 0x1000);
            Server.DefineRegister("DMA_CNT", "DMA_CNT", "DMA count", 16, 64);
            Server.DefineRegister("TCNT", "TCNT", "Timer count", 32, 12345).Writeable = false;
            // Only the five Core;CPU registers start visible.
            Visible.AddRange(new string[] {"PC", "SP", "A0", "A1", "CSR"});
        }

        public void Dispose()
        {
            // The recursive delete also removes any files the manager saved into the folder.
            Directory.Delete(Folder, true);
        }

        public ConfigurationManager Open()
        {
            // Each call builds a new manager over the same server and folder, for an emulator
            // target with family 6600, subfamily 0x21 and revision 1; the tests expect it to load
            // files already in the folder.
            return new ConfigurationManager(new RegisterWindowControl(TARGET_TYPE.TARGET_TYPE_EMU, 6600, 0x21, 1), Server, Folder, this);
        }

        /// <summary>
        /// Opens the window on the group, with one name/value pair per grid when Width is 300.
        /// </summary>
        public ConfigurationManager Select(string Group, int Width)
        {
            ConfigurationManager manager = Open();
            // Selecting reads the group's visible registers; the size change then lays out the
            // grid, and at width 300 that gives Core;CPU two columns and five rows.
            manager.OnCfgTreeSelectChanged(Group);
            manager.OnRegClientSizeChanged(Width, 200);
            return manager;
        }

        /// <summary>
        /// A configuration file with the given target id attributes and register ids.
        /// </summary>
        public void WriteConfiguration(string File, string Group, bool UserDefined, string Family, string SubFamily, string Revision, string Type, params string[] Registers)
        {
            string registers = "";
            // Each id becomes a Register element with widths of 150; no ids gives an empty
            // registers element.
            foreach (string id in Registers)
            {
                registers += "<Register id=\"" + id + "\" id_width=\"150\" value_width=\"150\" />";
            }
            // The device attributes go in as given, so tests can write values that must not match
            // the target.
            System.IO.File.WriteAllText(Path.Combine(Folder, File), "<configurations><configuration id=\"" + Group + "\" user_define=\""
                + (UserDefined ? "true" : "false") + "\"><device><id family=\"" + Family + "\" sub_family=\"" + SubFamily + "\" revision=\""
                + Revision + "\" type=\"" + Type + "\" /></device><bitfield col_width=\"150\" /><col_width /><registers>" + registers
                + "</registers></configuration></configurations>");
        }

        public ArrayList getVisibleRegisters()
        {
            return Visible;
        }

        public bool isRegisterUpdateRequired(string RegisterID)
        {
            // An id never marked clean, or marked dirty again, needs an update.
            return !Clean.Contains(RegisterID);
        }

        public void setRegisterDirty(string RegisterID, bool Dirty)
        {
            // Logged as id=True or id=False from bool's text, which the tests compare against.
            DirtyCalls.Add(RegisterID + "=" + Dirty);
            if (Dirty)
            {
                Clean.Remove(RegisterID);
            }
            else
            {
                Clean[RegisterID] = true;
            }
        }
    }
}
