/*
 * Drives NewDialogDataProvider's template dialog end to end. Each test writes one all-target
 * template into a temporary folder, wires the provider's query events to fixed answers, and calls
 * TemplateSelected. A Windows Forms timer, started just before that call, ticks through the
 * dialog's message loop while the dialog is up and acts as the user: it clicks OK, completes an
 * asynchronous submit, or closes the form. The submit handler records the submitted pairs and
 * answers CanClose from a field that each test sets. The last test checks BreakpointPropertyItem
 * over a real BreakpointPropertyBuilder.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using BreakpointGUIInterface;
using BreakpointUserCtrl;
using CodeComposer;
using Stubs;
using Xunit;

namespace Plugins.Tests
{
	/// <summary>
	/// The template dialog, opened through TemplateSelected; a timer acts for the user while the
	/// dialog is shown. Also the property item over a real builder.
	/// </summary>
	public class BreakpointDialogTests : IDisposable
	{
		/// <summary>
		/// A GUID-named folder per test instance keeps runs apart; Dispose deletes it with
		/// everything in it.
		/// </summary>
		private string m_Folder = Path.Combine(Path.GetTempPath(), "bpdialog-" + Guid.NewGuid().ToString("N"));
		private NewDialogDataProvider m_Provider;
		/// <summary>
		/// Holds "Name=Value" strings in the order the submit event lists its items.
		/// </summary>
		private ArrayList m_Submitted = new ArrayList();
		private bool m_CanClose = true;
		/// <summary>
		/// Set only from a timer tick, so it stays null when TemplateSelected returns without ever
		/// running a dialog's message loop.
		/// </summary>
		private Form m_Shown = null;
		private string m_ErrorShown = null;
		private bool m_StillOpenAfterOk = false;
		private Timer m_Timer = new Timer();

		public BreakpointDialogTests()
		{
			Directory.CreateDirectory(m_Folder);
			// Each tick handler calls OpenDialog, which stops the timer at once, so each handler
			// acts a single time.
			m_Timer.Interval = 100;
		}

		public void Dispose()
		{
			m_Timer.Dispose();
			Directory.Delete(m_Folder, true);
		}

		/// <summary>
		/// The manager registers one breakpoint type with exactly the three tags the template's
		/// widgets use. The provider's target ids (0, 1, 1, 1) all match the template's "*"
		/// targets. With subscribe false, SubmitEvent has no handler at all.
		/// </summary>
		private void Open(string attributes, bool subscribe, EventHandler onShown)
		{
			File.WriteAllText(Path.Combine(m_Folder, "a.xml"), BreakpointTemplateTests.Template("Software Breakpoint", 0, attributes, "*", "*", "*", "*",
				"<widgets><text tag=\"Location\" label=\"Location\" /><list tag=\"Action\" /><check tag=\"Count.Reset\" /><separator /></widgets>"));
			BreakpointManager manager = new BreakpointManager();
			manager.AddBreakpointType("Location", "Action", "Count.Reset");
			m_Provider = new NewDialogDataProvider(m_Folder, 0, 1, 1, 1, manager);
			m_Provider.QueryStringListEvent += new NewDialogDataProvider.QueryStringListEventHandler(OnQueryStringList);
			m_Provider.QueryStringEvent += new NewDialogDataProvider.QueryStringEventHandler(OnQueryString);
			m_Provider.QueryBooleanEvent += new NewDialogDataProvider.QueryBooleanEventHandler(OnQueryBoolean);
			if (subscribe)
				m_Provider.SubmitEvent += new NewDialogDataProvider.SubmitEventHandler(OnSubmit);
			m_Timer.Tick += onShown;
			m_Timer.Start();
			m_Provider.TemplateSelected(0);
			// Also stops the timer when no tick came, as on the auto-submit paths.
			m_Timer.Stop();
		}

		private void OnQueryStringList(NewDialogDataProvider.StringListEventArgs e)
		{
			// Selecting index 1 is why the submit carries Action=Count Event.
			e.StringList = new string[] {"Halt Target", "Count Event"};
			e.SelectedIndex = 1;
		}

		private void OnQueryString(NewDialogDataProvider.StringEventArgs e)
		{
			// "Location" has 8 letters, so this answers "main.c:8".
			e.String = "main.c:" + e.Property.Length;
		}

		private void OnQueryBoolean(NewDialogDataProvider.BooleanEventArgs e)
		{
			e.Boolean = (e.Property == "Count.Reset");
		}

		private void OnSubmit(NewDialogDataProvider.SubmitEventArgs e)
		{
			foreach (UIBuilder.IPropertyPair pair in e.Items)
				m_Submitted.Add(pair.Name + "=" + pair.Value);
			e.CanClose = m_CanClose;
		}

		private Form OpenDialog()
		{
			m_Timer.Stop();
			// The newest open form is taken as the dialog. Stopping the timer first keeps a second
			// tick from firing while this handler still runs.
			m_Shown = Application.OpenForms[Application.OpenForms.Count - 1];
			return m_Shown;
		}

		private void ClickOk(object sender, EventArgs e)
		{
			OpenDialog().AcceptButton.PerformClick();
		}

		private void ClickOkThenCompleteLater(object sender, EventArgs e)
		{
			Form dialog = OpenDialog();
			dialog.AcceptButton.PerformClick();
			// Read right after the click: with CanClose false, the dialog must still be shown.
			m_StillOpenAfterOk = dialog.Visible;
			// A failed completion first; its message is then looked for among the dialog's direct
			// child controls only. The successful completion afterwards lets the dialog close so
			// that TemplateSelected returns.
			m_Provider.AsyncSubmitCompleted(false, "Location is not valid");
			foreach (Control control in dialog.Controls)
			{
				if (control.Text == "Location is not valid")
					m_ErrorShown = control.Text;
			}
			m_Provider.AsyncSubmitCompleted(true, null);
		}

		private void CloseAnyDialog(object sender, EventArgs e)
		{
			OpenDialog().Close();
		}

		[Fact]
		public void TemplateSelectedShowsTheFilledDialogAndOkSubmitsThePairs()
		{
			Open("", true, new EventHandler(ClickOk));

			Assert.Equal("Software Breakpoint", m_Shown.Text);
			// The pairs follow the widget order of the template: text, list, then check.
			Assert.Equal(new string[] {"Location=main.c:8", "Action=Count Event", "Count.Reset=true"}, m_Submitted.ToArray(typeof(string)));
			Assert.False(m_Shown.Visible);
		}

		[Fact]
		public void ARefusedSubmitKeepsTheDialogOpenUntilAsyncSubmitCompleted()
		{
			m_CanClose = false;
			Open("", true, new EventHandler(ClickOkThenCompleteLater));

			Assert.Equal(3, m_Submitted.Count);
			Assert.True(m_StillOpenAfterOk);
			Assert.Equal("Location is not valid", m_ErrorShown);
			// Even after the refused submit is completed, the selection is expected to be cleared.
			Assert.Equal(-1, m_Provider.SelectedTemplateIndex);
		}

		[Fact]
		public void AutoSubmitSubmitsWithoutShowingTheDialog()
		{
			Open("autoSubmit=\"true\"", true, new EventHandler(CloseAnyDialog));

			Assert.Null(m_Shown);
			Assert.Equal(3, m_Submitted.Count);
			// An accepted auto-submit keeps index 0, unlike the unsubscribed case below, which
			// expects -1.
			Assert.Equal(0, m_Provider.SelectedTemplateIndex);
		}

		[Fact]
		public void WithoutASubscriberTheSubmitIsAcceptedAndTheSelectionCleared()
		{
			Open("autoSubmit=\"true\"", false, new EventHandler(CloseAnyDialog));

			Assert.Null(m_Shown);
			Assert.Equal(-1, m_Provider.SelectedTemplateIndex);
		}

		[Fact]
		public void AnAutoSubmitThatIsRefusedShowsTheDialog()
		{
			m_CanClose = false;
			// Here the dialog is shown after the refused auto-submit; the timer then closes it.
			Open("autoSubmit=\"true\"", true, new EventHandler(CloseAnyDialog));

			Assert.NotNull(m_Shown);
			Assert.Equal(3, m_Submitted.Count);
		}

		[Fact]
		public void PropertyItemHoldsTheBreakpointsPropertyTree()
		{
			BreakpointManager manager = new BreakpointManager();
			manager.AddBreakpointType("Location", "Count.Reset");
			Breakpoint breakpoint = (Breakpoint) manager.CreateBreakpoint(0);
			BreakpointProperties root = breakpoint.Properties;
			string initAction;
			// An existing dotted path is set, while a path that was never registered is refused.
			Assert.True(BreakpointHelpers.SetBreakpointPropertyValue(ref root, "Count.Reset", "true", out initAction));
			Assert.False(BreakpointHelpers.SetBreakpointPropertyValue(ref root, "Count.Missing", "1", out initAction));

			BreakpointPropertyItem item = new BreakpointPropertyItem(new BreakpointPropertyBuilder(breakpoint));

			// Three entries are expected for the two registered properties, with Count.Reset third
			// and holding the value set above.
			Assert.Equal(3, item.Properties.Count);
			Assert.Equal("Count.Reset", item.Properties.GetName(2));
			Assert.Equal("true", item.Properties["Count.Reset"]);
			Breakpoint clone = item.ClonedBreakpoint;
			Assert.NotSame(breakpoint, clone);

			item.Enabled = false;
			// Enabled writes through to the original breakpoint, not to the clone.
			Assert.False(breakpoint.Enabled);
			BreakpointHelpers.SetBreakpointPropertyValue(ref root, "Location", "main.c:12", out initAction);
			// With the second flag false, the clone is kept and Location still shows its old empty
			// value. With true, a new clone is made and it picks up main.c:12.
			item.ResetBreakpointProperty(true, false);
			Assert.Same(clone, item.ClonedBreakpoint);
			Assert.Equal("", item.Properties["Location"]);
			item.ResetBreakpointProperty(true, true);
			Assert.NotSame(clone, item.ClonedBreakpoint);
			Assert.Equal("main.c:12", item.Properties["Location"]);

			// CleanupResource drops both the clone and the property list.
			item.CleanupResource();
			Assert.Null(item.ClonedBreakpoint);
			Assert.Null(item.Properties);
		}
	}
}
