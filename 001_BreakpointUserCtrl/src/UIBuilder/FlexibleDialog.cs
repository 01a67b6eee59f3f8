/*
 * Builds a modal dialog from an XML template and carries values between the dialog and two
 * callbacks. DecorateDialog must run first, because it creates the widgets and lays them out in
 * rows. DisplayDialog then asks the registered IFlexItemCallback for each widget's contents. It
 * can submit at once, and otherwise shows the form. Each OK click sends one (tag, value) pair per
 * widget to the ISubmitCallback. A true result closes the dialog. A false result leaves it open
 * until AsyncSubmitCompleted reports the outcome, or Cancel closes it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace UIBuilder
{
	/// <summary>
	/// Windows Forms dialog built from the widgets element of a template. Each child with a tag
	/// attribute gets a labelled control: "list" a drop-down list, "check" a check box, any other
	/// a text box. Untagged children are passed over.
	/// </summary>
	public class FlexibleDialog : Form, IFlexibleDialog
	{
		/// <summary>
		/// Layout in pixels: each tagged widget takes one 28-pixel row, starting at y = 12, so
		/// three widgets end with y = 96.
		/// </summary>
		private const int kLabelWidth = 130;
		private const int kControlWidth = 200;
		private const int kRowHeight = 28;

		private IFlexItemCallback m_Listener = null;
		private ISubmitCallback m_SubmitCallback = null;
		private ArrayList m_Widgets = new ArrayList();
		private Label m_ErrorLabel = new Label();
		private Button m_OkButton = new Button();
		private Button m_CancelButton = new Button();
		/// <summary>
		/// Set by Finish; DisplayDialog reads it to skip ShowDialog when an automatic submit has
		/// already succeeded.
		/// </summary>
		private bool m_Done = false;

		public void RegisterCallbackListener(IFlexItemCallback listener)
		{
			m_Listener = listener;
		}

		public void UnregisterCallbackListener(IFlexItemCallback listener)
		{
			// Clears only when the same listener is passed, so unregistering an old listener never
			// drops a newer one.
			if (m_Listener == listener)
				m_Listener = null;
		}

		public void DecorateDialog(string templatePath)
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.Load(templatePath);
			// The template needs a root dialog element with a name attribute; without either, the
			// next line throws NullReferenceException.
			System.Xml.XmlNode dialogNode = doc["dialog"];
			Text = dialogNode.Attributes["name"].Value;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			int y = 12;
			System.Xml.XmlNode widgetsNode = dialogNode.SelectSingleNode("widgets");
			// Without a widgets element the loop does not run, and the dialog holds only the error
			// label and the buttons.
			for (int i = 0; widgetsNode != null && i < widgetsNode.ChildNodes.Count; i++)
			{
				System.Xml.XmlNode widgetNode = widgetsNode.ChildNodes[i];
				// Text and comment nodes have no attribute collection; they and untagged elements
				// are skipped without taking a row.
				if (widgetNode.Attributes == null || widgetNode.Attributes["tag"] == null)
					continue;

				string tag = widgetNode.Attributes["tag"].Value;
				System.Xml.XmlAttribute labelAttribute = widgetNode.Attributes["label"];
				Control widget;
				if (widgetNode.Name == "list")
				{
					ComboBox comboBox = new ComboBox();
					comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
					widget = comboBox;
				}
				else if (widgetNode.Name == "check")
				{
					widget = new CheckBox();
				}
				else
				{
					widget = new TextBox();
				}

				Label label = new Label();
				label.Text = (labelAttribute != null) ? labelAttribute.Value : tag;
				label.SetBounds(12, y + 3, kLabelWidth, 20);
				// The tag string travels on the control: FillWidgets passes it to the listener,
				// and GetPropertyPairs casts it back as the pair name.
				widget.Tag = tag;
				widget.SetBounds(12 + kLabelWidth, y, kControlWidth, 22);
				Controls.Add(label);
				Controls.Add(widget);
				m_Widgets.Add(widget);
				y += kRowHeight;
			}

			m_ErrorLabel.ForeColor = Color.Red;
			m_ErrorLabel.SetBounds(12, y, kLabelWidth + kControlWidth, 20);
			m_OkButton.Text = "OK";
			// The buttons are right-aligned to the 330-pixel row width: OK spans 182 to 257 and
			// Cancel 267 to 342, leaving 12 pixels to the 354-pixel client edge.
			m_OkButton.SetBounds(kLabelWidth + kControlWidth - 148, y + 26, 75, 25);
			m_OkButton.Click += new EventHandler(OnOkClick);
			m_CancelButton.Text = "Cancel";
			// Cancel closes the modal form through its DialogResult without submitting; OK has no
			// DialogResult, so only Finish closes the form on OK.
			m_CancelButton.DialogResult = DialogResult.Cancel;
			m_CancelButton.SetBounds(kLabelWidth + kControlWidth - 63, y + 26, 75, 25);
			Controls.Add(m_ErrorLabel);
			Controls.Add(m_OkButton);
			Controls.Add(m_CancelButton);
			AcceptButton = m_OkButton;
			CancelButton = m_CancelButton;
			// The height leaves 12 pixels below the buttons, which end at y + 51; with two widgets
			// y is 68, so the height is 131.
			ClientSize = new Size(kLabelWidth + kControlWidth + 24, y + 63);
		}

		/// <summary>
		/// Fills the widgets through the listener, then shows the dialog until it is submitted or
		/// cancelled. With autoSubmit the values are submitted at once, and the dialog is shown
		/// only if that submit does not let it close.
		/// </summary>
		public void DisplayDialog(ISubmitCallback submitCallback, bool autoSubmit)
		{
			m_SubmitCallback = submitCallback;
			// Reset so that a dialog displayed a second time is not skipped because of the earlier
			// submit.
			m_Done = false;
			// The widgets are filled before the automatic submit, so that submit sends the
			// listener's values.
			FillWidgets();
			if (autoSubmit)
				Submit();

			// If the automatic submit succeeded, Finish ran while the form was hidden, so the
			// dialog is never shown.
			if (!m_Done)
				ShowDialog();
		}

		public void AsyncSubmitCompleted(bool canClose, string errorMsg)
		{
			// Used by a submit callback that returned false and finishes its work later: canClose
			// closes the dialog, and otherwise errorMsg is shown in red.
			if (canClose)
				Finish();
			else
				m_ErrorLabel.Text = errorMsg;
		}

		private void FillWidgets()
		{
			// With no listener the widgets keep whatever they held before.
			for (int i = 0; m_Listener != null && i < m_Widgets.Count; i++)
			{
				Control widget = (Control) m_Widgets[i];
				if (widget is ComboBox)
				{
					ComboBox comboBox = (ComboBox) widget;
					int selectedIndex = -1;
					comboBox.Items.Clear();
					comboBox.Items.AddRange(m_Listener.GetStringListItem(widget.Tag, ref selectedIndex));
					// An index the listener leaves at -1, or sets out of range, leaves no
					// selection, which GetPropertyPairs reports as an empty value.
					if (selectedIndex >= 0 && selectedIndex < comboBox.Items.Count)
						comboBox.SelectedIndex = selectedIndex;
				}
				else if (widget is CheckBox)
				{
					((CheckBox) widget).Checked = m_Listener.GetCheckState(widget.Tag);
				}
				else
				{
					widget.Text = m_Listener.GetStringItem(widget.Tag);
				}
			}
		}

		private IPropertyPair[] GetPropertyPairs()
		{
			// One pair per widget, in template order.
			IPropertyPair[] items = new IPropertyPair[m_Widgets.Count];
			for (int i = 0; i < m_Widgets.Count; i++)
			{
				Control widget = (Control) m_Widgets[i];
				string value = widget.Text;
				// A check box gives "true" or "false", a combo box its selected item's text or "",
				// and a text box its Text.
				if (widget is CheckBox)
					value = ((CheckBox) widget).Checked ? "true" : "false";
				else if (widget is ComboBox)
					value = (((ComboBox) widget).SelectedItem != null) ? ((ComboBox) widget).SelectedItem.ToString() : "";
				items[i] = new Internal.PropertyPair((string) widget.Tag, value);
			}
			return items;
		}

		private void Submit()
		{
			// Cleared before each attempt so that an earlier error does not linger.
			m_ErrorLabel.Text = "";
			// With no submit callback, OK never finishes the dialog; only Cancel closes it.
			if (m_SubmitCallback != null && m_SubmitCallback.SubmitChanges(GetPropertyPairs()))
				Finish();
		}

		private void Finish()
		{
			m_Done = true;
			// The form is hidden during an automatic submit, so only m_Done records success; when
			// it is shown, setting DialogResult and calling Close end ShowDialog.
			if (Visible)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void OnOkClick(object sender, EventArgs e)
		{
			Submit();
		}
	}
}
