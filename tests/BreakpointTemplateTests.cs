/*
 * Checks how NewDialogDataProvider picks template files from a folder for a target given as type,
 * family, subfamily and revision, and what it reports for each listed template. Each test writes
 * XML made by Template into its own temporary folder, builds a provider on that folder, and
 * queries by template index. The constructor registers two breakpoint types on a shared manager.
 * Template is internal so that BreakpointDialogTests can build its own files with it.
 */
using System;
using System.IO;
using BreakpointUserCtrl;
using Stubs;
using Xunit;

namespace Plugins.Tests
{
	/// <summary>
	/// The template list and settings of NewDialogDataProvider, on template files written to a
	/// folder of the test's own.
	/// </summary>
	public class BreakpointTemplateTests : IDisposable
	{
		private string m_Folder = Path.Combine(Path.GetTempPath(), "bptemplates-" + Guid.NewGuid().ToString("N"));
		private BreakpointManager m_Manager = new BreakpointManager();

		public BreakpointTemplateTests()
		{
			Directory.CreateDirectory(m_Folder);
			m_Manager.AddBreakpointType("Location", "Action", "Count.Reset");
			m_Manager.AddBreakpointType("Location.Address", "Action");
		}

		public void Dispose()
		{
			Directory.Delete(m_Folder, true);
		}

		/// <summary>
		/// Inserts every argument unescaped, so attributes must already be well-formed XML
		/// attributes, such as autoSubmit="true". The body is placed after the targets element.
		/// </summary>
		internal static string Template(string name, int type, string attributes, string targetType, string family, string subFamily, string revision, string body)
		{
			return "<dialog name=\"" + name + "\" type=\"" + type + "\" " + attributes + "><targets><target><type>" + targetType
				+ "</type><familyid>" + family + "</familyid><subfamilyid>" + subFamily + "</subfamilyid><revision>" + revision
				+ "</revision></target></targets>" + body + "</dialog>";
		}

		private void Write(string file, string text)
		{
			File.WriteAllText(Path.Combine(m_Folder, file), text);
		}

		private NewDialogDataProvider Provider(short type, int family, int subFamily, int revision)
		{
			return new NewDialogDataProvider(m_Folder, type, family, subFamily, revision, m_Manager);
		}

		/// <summary>
		/// Always writes the same file name, so each call leaves exactly one template in the
		/// folder; a count of 1 means that template fitted the target.
		/// </summary>
		private bool Matches(string targetType, string family, string subFamily, string revision, short type, int familyId, int subFamilyId, int revisionId)
		{
			Write("t.xml", Template("T", 0, "", targetType, family, subFamily, revision, ""));
			return Provider(type, familyId, subFamilyId, revisionId).GetTemplateCount() == 1;
		}

		[Fact]
		public void ListsTheTemplatesThatFitTheTarget()
		{
			Write("a.xml", Template("Software", 0, "", "emu", "6600", "1A", "1", ""));
			Write("b.xml", Template("Hardware", 1, "default=\"true\"", "*", "*", "*", "*", ""));
			Write("c.xml", Template("Other target", 0, "", "sim", "6600", "1A", "1", ""));

			// Type 0 with "emu" in a.xml fits, and so does b.xml's "*". The "sim" template c.xml
			// is left out, and subfamily 0x1A is the "1A" in the file.
			NewDialogDataProvider provider = Provider(0, 6600, 0x1A, 1);

			Assert.Equal(2, provider.GetTemplateCount());
			// The test does not assume a listing order, so it first finds where Hardware is.
			int hardware = (provider.GetTemplateName(0) == "Hardware") ? 0 : 1;
			Assert.Equal("Software", provider.GetTemplateName(1 - hardware));
			Assert.Equal(1u, provider.GetTemplateType(hardware));
			// The default="true" attribute makes Hardware the default template.
			Assert.Equal(hardware, provider.GetDefaultTemplateIndex());
		}

		[Fact]
		public void GivesATemplatesSettings()
		{
			Write("a.xml", Template("Count", 0, "autoSubmit=\"true\" enableBreakpoint=\"false\" openPropertyWindow=\"true\"", "*", "*", "*", "*",
				"<defaultproperty><property name=\"Action\" value=\"Count Event\" /><property name=\"Count.Reset\" value=\"true\" /></defaultproperty>"
				+ "<submitsequence><tag>Location</tag><tag>Action</tag></submitsequence>"));

			NewDialogDataProvider provider = Provider(1, 1, 1, 1);

			Assert.True(provider.getAutoSubmit(0));
			Assert.False(provider.GetEnableBreakpoint(0));
			Assert.True(provider.GetOpenPropertyWindow(0));
			UIBuilder.IPropertyPair[] defaults = provider.GetDefaultSetupProperties(0);
			Assert.Equal(2, defaults.Length);
			Assert.Equal("Count.Reset", defaults[1].Name);
			Assert.Equal("true", defaults[1].Value);
			Assert.Equal(new string[] {"Location", "Action"}, provider.GetSubmitSequence(0));
		}

		[Fact]
		public void MissingSettingsTakeTheirDefaults()
		{
			Write("a.xml", Template("Plain", 0, "", "*", "*", "*", "*", ""));

			NewDialogDataProvider provider = Provider(0, 1, 1, 1);

			// Expected when attributes are absent: no auto-submit, breakpoint enabled, no property
			// window, and empty lists.
			Assert.False(provider.getAutoSubmit(0));
			Assert.True(provider.GetEnableBreakpoint(0));
			Assert.False(provider.GetOpenPropertyWindow(0));
			Assert.Empty(provider.GetDefaultSetupProperties(0));
			Assert.Empty(provider.GetSubmitSequence(0));
			// With no template marked default, index 0 is the default.
			Assert.Equal(0, provider.GetDefaultTemplateIndex());
		}

		[Fact]
		public void TargetTypeMatchesStarAndCommaLists()
		{
			// Type numbers 0, 1 and 2 go with emu, sim and DSK; a comma list fits any of its
			// entries, and "DSK" in capitals still fits type 2.
			Assert.True(Matches("*", "1", "1", "1", 2, 1, 1, 1));
			Assert.True(Matches("emu, sim", "1", "1", "1", 0, 1, 1, 1));
			Assert.True(Matches("emu, sim", "1", "1", "1", 1, 1, 1, 1));
			Assert.False(Matches("emu, sim", "1", "1", "1", 2, 1, 1, 1));
			Assert.True(Matches("DSK", "1", "1", "1", 2, 1, 1, 1));
		}

		[Fact]
		public void FamilyAndRevisionAreDecimalListsAndSubFamilyIsHex()
		{
			// Family and revision are read as decimal, but subfamily is read as hex. So "1A" is 26
			// and fits 26, "10" is 16 and does not fit 10, and a revision of "1A" does not fit 26.
			Assert.True(Matches("*", "6400, 6600", "*", "*", 0, 6600, 0, 0));
			Assert.False(Matches("*", "6400, 6600", "*", "*", 0, 6500, 0, 0));
			Assert.True(Matches("*", "*", "10, 1A", "*", 0, 0, 26, 0));
			Assert.False(Matches("*", "*", "10", "*", 0, 0, 10, 0));
			Assert.True(Matches("*", "*", "*", "1, 2", 0, 0, 0, 2));
			Assert.False(Matches("*", "*", "*", "1A", 0, 0, 0, 26));
		}

		[Fact]
		public void LeavesOutFilesThatCannotBeUsed()
		{
			// Expected to be left out: an unknown template type, a target without family,
			// subfamily and revision, truncated XML, and a wrong root element. The constructor
			// must not throw on any of them.
			Write("type.xml", Template("Unknown type", 2, "", "*", "*", "*", "*", ""));
			Write("nofamily.xml", "<dialog name=\"No family\" type=\"0\"><targets><target><type>*</type></target></targets></dialog>");
			Write("broken.xml", "<dialog name=\"Broken\"");
			Write("noroot.xml", "<other />");

			Assert.Equal(0, Provider(0, 1, 1, 1).GetTemplateCount());
		}

		[Fact]
		public void BadIndexesGiveTheErrorValuesAndTemplateSelectedThrows()
		{
			Write("a.xml", Template("Only", 0, "", "*", "*", "*", "*", ""));
			NewDialogDataProvider provider = Provider(0, 1, 1, 1);

			// Out-of-range indexes give fixed error values instead of throwing. The exception for
			// TemplateSelected must be exactly Exception, and a missing folder only fails when a
			// template is selected. After these failures, nothing stays selected.
			Assert.Equal("Unknown Template Error", provider.GetTemplateName(1));
			Assert.Equal(UInt32.MaxValue, provider.GetTemplateType(-1));
			Assert.Empty(provider.GetDefaultSetupProperties(1));
			Assert.Empty(provider.GetSubmitSequence(-1));
			Assert.Throws<Exception>(delegate { provider.TemplateSelected(1); });
			Assert.Throws<Exception>(delegate { new NewDialogDataProvider(m_Folder + "-missing", 0, 1, 1, 1, m_Manager).TemplateSelected(0); });
			Assert.Equal(-1, provider.SelectedTemplateIndex);
		}
	}
}
