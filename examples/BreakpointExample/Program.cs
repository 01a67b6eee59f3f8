/*
 * Registers two breakpoint types, builds a NewDialogDataProvider from the command-line numbers,
 * and prints every template with its flags, default properties and submit sequence. It then copies
 * the chosen template's defaults into s_Defaults. The query handlers answer from s_Defaults and
 * s_Choices. They are attached before TemplateSelected so they are in place when the chosen
 * template's dialog runs.
 */
using System;
using System.Collections;
using System.Globalization;
using BreakpointUserCtrl;
using Stubs;

namespace BreakpointExample
{
	/// <summary>
	/// Does the host's part for the breakpoint templates: sets up the stand-in breakpoint manager,
	/// lists the templates that fit the target, opens the chosen one's dialog and prints what it
	/// submits.
	/// Arguments: template folder, target type (0 emu, 1 sim, 2 dsk), family, subfamily (hex),
	/// revision, and optionally the index of the template to open (else the default one).
	/// </summary>
	class Program
	{
		/// <summary>
		/// Maps a property name to its default value string for the chosen template; filled just
		/// before the dialog opens.
		/// </summary>
		private static Hashtable s_Defaults = new Hashtable();
		/// <summary>
		/// Maps a property name to the choices offered in a list. Only Action and Location.Page
		/// have entries, so other list queries get no answer.
		/// </summary>
		private static Hashtable s_Choices = new Hashtable();

		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 5)
			{
				Console.WriteLine("usage: BreakpointExample <template folder> <type> <family> <subfamily hex> <revision> [template index]");
				return 1;
			}

			BreakpointManager manager = new BreakpointManager();
			// Dotted names nest, so in the second type Address and Page both end up under
			// Location. The manager numbers the types 0 and 1 in this order.
			manager.AddBreakpointType("Location", "Action", "Count.Reset");
			manager.AddBreakpointType("Location.Address", "Location.Page", "Action");
			s_Choices["Action"] = new string[] {"Halt Target", "Count Event"};
			s_Choices["Location.Page"] = new string[] {"Program", "Data", "IO"};

			// The subfamily is read as hex: "21" gives 0x21, which is 33. Any argument that does
			// not parse throws FormatException before anything is listed.
			NewDialogDataProvider provider = new NewDialogDataProvider(args[0], short.Parse(args[1]), int.Parse(args[2]),
				int.Parse(args[3], NumberStyles.HexNumber), int.Parse(args[4]), manager);

			Console.WriteLine("templates: " + provider.GetTemplateCount() + ", default: " + provider.GetDefaultTemplateIndex());
			for (int i = 0; i < provider.GetTemplateCount(); i++)
			{
				Console.WriteLine("[" + i + "] " + provider.GetTemplateName(i) + " (type " + provider.GetTemplateType(i) + ")"
					+ " autoSubmit=" + provider.getAutoSubmit(i) + " enableBreakpoint=" + provider.GetEnableBreakpoint(i)
					+ " openPropertyWindow=" + provider.GetOpenPropertyWindow(i));
				foreach (UIBuilder.IPropertyPair pair in provider.GetDefaultSetupProperties(i))
					Console.WriteLine("    default " + pair.Name + " = " + pair.Value);
				Console.WriteLine("    submit sequence: " + string.Join(", ", provider.GetSubmitSequence(i)));
			}
			// With no templates there is nothing to choose, so the program stops before any index
			// is used.
			if (provider.GetTemplateCount() == 0)
				return 0;

			// An index given on the command line is not range-checked here.
			int chosen = (args.Length > 5) ? int.Parse(args[5]) : provider.GetDefaultTemplateIndex();
			foreach (UIBuilder.IPropertyPair pair in provider.GetDefaultSetupProperties(chosen))
				s_Defaults[pair.Name] = pair.Value;

			provider.QueryStringListEvent += new NewDialogDataProvider.QueryStringListEventHandler(OnQueryStringList);
			provider.QueryStringEvent += new NewDialogDataProvider.QueryStringEventHandler(OnQueryString);
			provider.QueryBooleanEvent += new NewDialogDataProvider.QueryBooleanEventHandler(OnQueryBoolean);
			provider.SubmitEvent += new NewDialogDataProvider.SubmitEventHandler(OnSubmit);
			Console.WriteLine("opening " + provider.GetTemplateName(chosen));
			provider.TemplateSelected(chosen);
			Console.WriteLine("dialog closed");
			return 0;
		}

		private static void OnQueryStringList(NewDialogDataProvider.StringListEventArgs e)
		{
			string[] choices = (string[]) s_Choices[e.Property];
			if (choices == null)
				return;

			e.StringList = choices;
			// If the default is "Count Event", IndexOf gives 1. A missing or unlisted default
			// gives -1, which Math.Max turns into 0, the first choice.
			e.SelectedIndex = Math.Max(0, Array.IndexOf(choices, s_Defaults[e.Property]));
		}

		private static void OnQueryString(NewDialogDataProvider.StringEventArgs e)
		{
			// A property with no default gets an empty string rather than null.
			e.String = (s_Defaults[e.Property] != null) ? (string) s_Defaults[e.Property] : "";
		}

		private static void OnQueryBoolean(NewDialogDataProvider.BooleanEventArgs e)
		{
			// A missing default gives false. bool.Parse accepts "True" or "false" in any case, but
			// any other text such as "1" throws FormatException.
			e.Boolean = (s_Defaults[e.Property] != null) && bool.Parse((string) s_Defaults[e.Property]);
		}

		private static void OnSubmit(NewDialogDataProvider.SubmitEventArgs e)
		{
			Console.WriteLine("submitted:");
			foreach (UIBuilder.IPropertyPair pair in e.Items)
				Console.WriteLine("    " + pair.Name + " = " + pair.Value);
			// Every submission is accepted, so the dialog is allowed to close after the first
			// submit.
			e.CanClose = true;
		}
	}
}
