/*
 * Loads breakpoint dialog templates from the XML files in a folder and keeps only those that match
 * the connected target and the breakpoint manager. A template's index is its position among the
 * accepted files, and every Get method reads attributes of that template's dialog element.
 * TemplateSelected opens a flexible dialog for the chosen template. While the dialog is open, its
 * value queries and its submit call come back through the IFlexItemCallback and ISubmitCallback
 * methods. These are forwarded as events, so the host fills in values and decides whether the
 * dialog may close. AsyncSubmitCompleted finishes a submit and clears the selection when the
 * dialog can close.
 */
using System;
using System.Collections;
using System.Globalization;
using CodeComposer;

namespace BreakpointUserCtrl
{
	public class NewDialogDataProvider : UIBuilder.IFlexItemCallback, UIBuilder.ISubmitCallback
	{
		public delegate void SubmitEventHandler(SubmitEventArgs e);
		public event SubmitEventHandler SubmitEvent;
		/// <summary>
		/// One args object is shared by every handler. CanClose starts false, so the dialog stays
		/// open unless some handler sets it to true.
		/// </summary>
		public class SubmitEventArgs: EventArgs
		{
			private UIBuilder.IPropertyPair[] m_PropertyItems;
			public UIBuilder.IPropertyPair[] Items
			{
				get
				{
					return m_PropertyItems;
				}
			}

			private bool m_CanClose = false;
			public bool CanClose
			{
				get
				{
					return m_CanClose;
				}
				set
				{
					m_CanClose = value;
				}
			}


			public SubmitEventArgs(UIBuilder.IPropertyPair[] propertyItems)
			{
				m_PropertyItems = propertyItems;
			}
		}

		public delegate void QueryStringListEventHandler(StringListEventArgs e);
		public event QueryStringListEventHandler QueryStringListEvent;
		/// <summary>
		/// If no handler fills the args in, the dialog gets an empty list with index 0.
		/// </summary>
		public class StringListEventArgs: EventArgs
		{
			private string m_Property;
			public string[] StringList
			{
				get
				{
					return m_StringList;
				}
				set
				{
					m_StringList = value;
				}
			}

			private string[] m_StringList = new string[0];
			public int SelectedIndex
			{
				get
				{
					return m_SelectedIndex;
				}
				set
				{
					m_SelectedIndex = value;
				}
			}

			private int m_SelectedIndex = 0;
			public string Property
			{
				get
				{
					return m_Property;
				}
			}

			public StringListEventArgs(string property)
			{
				m_Property = property;
			}
		}

		public delegate void QueryStringEventHandler(StringEventArgs e);
		public event QueryStringEventHandler QueryStringEvent;
		public class StringEventArgs: EventArgs
		{
			private string m_Property;
			public string String
			{
				get
				{
					return m_String;
				}
				set
				{
					m_String = value;
				}
			}

			private string m_String = "";
			public string Property
			{
				get
				{
					return m_Property;
				}
			}

			public StringEventArgs(string property)
			{
				m_Property = property;
			}
		}

		public delegate void QueryBooleanEventHandler(BooleanEventArgs e);
		public event QueryBooleanEventHandler QueryBooleanEvent;
		public class BooleanEventArgs: EventArgs
		{
			private string m_Property;
			public bool Boolean
			{
				get
				{
					return m_Boolean;
				}
				set
				{
					m_Boolean = value;
				}
			}

			private bool m_Boolean = false;
			public string Property
			{
				get
				{
					return m_Property;
				}
			}

			public BooleanEventArgs(string property)
			{
				m_Property = property;
			}
		}

		private string m_DataSrcFolder;
		/// <summary>
		/// Holds one XmlDocument for each accepted file, in the order Directory.GetFiles returned
		/// them; list positions are the template indexes.
		/// </summary>
		private ArrayList m_DataSrcDoc = new ArrayList();
		private UIBuilder.IFlexibleDialog m_FlexibleDialog = null;
		/// <summary>
		/// Cached once in the constructor; a template whose type attribute is not below this count
		/// is rejected.
		/// </summary>
		private uint m_NumBreakpointTypes = 0;
		private CodeComposer.IBreakpointManager m_BreakpointManager = null;

		/// <summary>
		/// A value of -1 means no template is selected. It is set by TemplateSelected and reset
		/// when a submit may close the dialog.
		/// </summary>
		private int m_SelectedTemplateIndex = -1;
		public int SelectedTemplateIndex
		{
			get
			{
				return m_SelectedTemplateIndex;
			}
		}

        public NewDialogDataProvider(string dataSrcFolder, short targetType, int targetFamilyID, int targetSubFamilyID, int targetRev, CodeComposer.IBreakpointManager breakpointManager)
        {
			m_BreakpointManager = breakpointManager;
			m_NumBreakpointTypes = breakpointManager.NumBreakpointTypes;
            m_DataSrcFolder = dataSrcFolder;
            // AddDataFile catches its own errors, so this handler only sees directory errors. A
            // missing folder or a failed listing leaves zero templates rather than failing
            // construction.
            try
            {
                if (System.IO.Directory.Exists(m_DataSrcFolder))
                {
                    string[] files = System.IO.Directory.GetFiles(m_DataSrcFolder, "*.xml");
                    for (int i = 0; i < files.Length; i++)
                    {
                        AddDataFile(files[i], targetType, targetFamilyID, targetSubFamilyID, targetRev);
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("NewDialogDataProvider ~ctor exception: " + e.Message);
            }

		}
		/// <summary>
		/// A file is accepted on the first target entry that passes every check, and break stops it
		/// being added twice. The &amp;&amp; chain runs the cheap string tests first and
		/// VerifyTargetProperties last, because that test creates a breakpoint. Only the type node
		/// is tested for null: a target without familyid, subfamilyid or revision throws. Like a
		/// missing targets element or type attribute, that is caught below and the whole file is
		/// skipped.
		/// </summary>
		private void AddDataFile(string dataFile, short targetType, int targetFamilyID, int targetSubFamilyID, int targetRev)
		{
			try
			{
				System.Xml.XmlNode newBreakpointNode = null;
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();

                doc.Load(dataFile);
                if (doc["dialog"] == null)
                {
					newBreakpointNode = doc.AppendChild(doc.CreateNode(System.Xml.XmlNodeType.Element, "dialog", ""));
                }
                else
                {
					newBreakpointNode = doc["dialog"];
                }

				System.Xml.XmlNode targetsNode = newBreakpointNode.SelectSingleNode("targets");
				System.Xml.XmlNodeList targetList = targetsNode.SelectNodes("target");
				uint breakpointType = (uint) UInt32.Parse(newBreakpointNode.Attributes["type"].Value);
				for (int i = 0; i < targetList.Count; i++)
				{
					System.Xml.XmlNode targetNode = (System.Xml.XmlNode) targetList.Item(i);
					System.Xml.XmlNode targetTypeNode = targetNode.SelectSingleNode("type");
					System.Xml.XmlNode targetFamilyIDNode = targetNode.SelectSingleNode("familyid");
					System.Xml.XmlNode targetSubFamilyIDNode = targetNode.SelectSingleNode("subfamilyid");
					System.Xml.XmlNode targetRevisionNode = targetNode.SelectSingleNode("revision");
					if (targetTypeNode != null && VerifyTargetTypeHelper(targetTypeNode.InnerText, targetType) && VerifyTargetFamilyIDHelper(targetFamilyIDNode.InnerText, targetFamilyID) && VerifyTargetSubFamilyIDHelper(targetSubFamilyIDNode.InnerText, targetSubFamilyID) && VerifyTargetReversionHelper(targetRevisionNode.InnerText, targetRev) && m_NumBreakpointTypes > breakpointType && VerifyTargetProperties(newBreakpointNode))
					{
						m_DataSrcDoc.Add(doc);
						break;
					}
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("IsDataFileValid exception: " + e.Message);
			}
		}

		/// <summary>
		/// Matches target type names against a numeric target type.
		/// </summary>
		private bool VerifyTargetTypeHelper(string targetTypeStr, short targetType)
		{
			// if target type is ALL return
			if (targetTypeStr == "*")
				return true;

			// The entry is a comma list such as "emu, sim". Each segment is lowercased and
			// trimmed, and emu, sim and dsk match target types 0, 1 and 2. For
			// "sim,dsk" with type 2, "sim" fails and the remaining "dsk" matches.
			int ind = targetTypeStr.IndexOf(",");
			// The loop runs only while a comma sits past position 0. With a leading comma, as in
			// ",emu", the whole string is compared as one token and fails.
			while (ind > 0)
			{
				string tmpStr = targetTypeStr.Substring(0, ind).ToLower().Trim();
				if (tmpStr == "emu" && targetType == 0)
					return true;
				else if (tmpStr == "sim" && targetType == 1)
					return true;
				else if (tmpStr == "dsk" && targetType == 2)
					return true;

				targetTypeStr = targetTypeStr.Substring(ind + 1);
				ind = targetTypeStr.IndexOf(",");
			}

			targetTypeStr = targetTypeStr.ToLower().Trim();
			if (targetTypeStr == "emu" && targetType == 0)
				return true;
			else if (targetTypeStr == "sim" && targetType == 1)
				return true;
			else if (targetTypeStr == "dsk" && targetType == 2)
				return true;

			return false;
		}
		/// <summary>
		/// Entries are decimal and may be a comma list; "3, 5" matches family 5 on its second
		/// token. A token that does not parse ends the search with false, even if a later token
		/// would have matched.
		/// </summary>
		private bool VerifyTargetFamilyIDHelper(string targetFamilyIDStr, int targetFamilyID)
		{
			// if family id is * return
			if (targetFamilyIDStr == "*")
				return true;

			int iFamilyID = 0;
			try
			{
				int ind = targetFamilyIDStr.IndexOf(",");
				while (ind > 0)
				{
					string tmpStr = targetFamilyIDStr.Substring(0, ind).ToLower().Trim();
					iFamilyID = Int32.Parse(tmpStr);
					if (iFamilyID == targetFamilyID)
						return true;

					targetFamilyIDStr = targetFamilyIDStr.Substring(ind + 1);
					ind = targetFamilyIDStr.IndexOf(",");
				}

				iFamilyID = Int32.Parse(targetFamilyIDStr);
				if (iFamilyID == targetFamilyID)
					return true;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("VerifyTargetFamilyIDHelper exception: " + e.Message);
			}

			return false;

		}
		private bool VerifyTargetSubFamilyIDHelper(string targetSubFamilyIDStr, int targetSubFamilyID)
		{
			// if subfamily id is * return
			if (targetSubFamilyIDStr == "*")
				return true;

			int iSubFamilyID = 0;
			try
			{
				int ind = targetSubFamilyIDStr.IndexOf(",");
				while (ind > 0)
				{
					string tmpStr = targetSubFamilyIDStr.Substring(0, ind).ToLower().Trim();
					// Subfamily ids are parsed as hex, unlike family and revision, so "1a" matches
					// 26 and "10" matches 16.
					iSubFamilyID = Int32.Parse(tmpStr, NumberStyles.HexNumber);
					if (iSubFamilyID == targetSubFamilyID)
						return true;

					targetSubFamilyIDStr = targetSubFamilyIDStr.Substring(ind + 1);
					ind = targetSubFamilyIDStr.IndexOf(",");
				}

				iSubFamilyID = Int32.Parse(targetSubFamilyIDStr, NumberStyles.HexNumber);
				if (iSubFamilyID == targetSubFamilyID)
					return true;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("VerifyTargetSubFamilyIDHelper exception: " + e.Message);
			}

			return false;
		}

		/// <summary>
		/// Same comma-list matching as the family id, with decimal revisions.
		/// </summary>
		private bool VerifyTargetReversionHelper(string targetRevisionIDStr, int targetRevisionID)
		{
			// if the revision is * return
			if (targetRevisionIDStr == "*")
				return true;

			int iRevisionID = 0;
			try
			{
				int ind = targetRevisionIDStr.IndexOf(",");
				while (ind > 0)
				{
					string tmpStr = targetRevisionIDStr.Substring(0, ind).ToLower().Trim();
					iRevisionID = Int32.Parse(tmpStr);
					if (iRevisionID == targetRevisionID)
						return true;

					targetRevisionIDStr = targetRevisionIDStr.Substring(ind + 1);
					ind = targetRevisionIDStr.IndexOf(",");
				}

				iRevisionID = Int32.Parse(targetRevisionIDStr);
				if (iRevisionID == targetRevisionID)
					return true;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("VerifyTargetReversionHelper exception: " + e.Message);
			}

			return false;
		}

		/// <summary>
		/// Applies each name/value pair to the breakpoint's property tree and writes the tree back.
		/// The init action that the helper reports is discarded. values must be at least as long as
		/// names.
		/// </summary>
		private void SetDefaultPropertyValues(IBreakpoint bp, string[] names, string[] values)
		{
			for (int i = 0; i < names.Length; i++)
			{
				CodeComposer.BreakpointProperties rootProp1 = bp.Properties;
				string propName = names[i];
				string propValue = values[i];
				string initAction = null;
				BreakpointHelpers.SetBreakpointPropertyValue(ref rootProp1, propName, propValue, out initAction);
				bp.Properties = rootProp1;
				System.Runtime.InteropServices.Marshal.ReleaseComObject(rootProp1);
			}
		}


		/// <summary>
		/// Builds a scratch breakpoint of the template's type and checks three things against it.
		/// The breakpoint must accept each default property, and every submitsequence tag and every
		/// widget tag attribute must name an existing dotted property path. Defaults are applied
		/// one at a time before each check, so later lookups see the tree as the earlier defaults
		/// changed it.
		/// </summary>
		private bool VerifyTargetProperties(System.Xml.XmlNode dialogNode)
		{
			bool bRet = true;
			try
			{
				string name = dialogNode.Attributes["name"].Value;
				uint breakpointType = (uint) UInt32.Parse(dialogNode.Attributes["type"].Value);
				CodeComposer.IBreakpoint bp = m_BreakpointManager.CreateBreakpoint(breakpointType);
				if (bp == null)
					return false;

				// default property node
				ArrayList aPropNames = new ArrayList();
				ArrayList aPropValues = new ArrayList();
				System.Xml.XmlNode defaultPropNode = dialogNode.SelectSingleNode("defaultproperty");
				if (bRet && defaultPropNode != null)
				{
					System.Xml.XmlNodeList propNodeList = defaultPropNode.SelectNodes("property");
					for (int i = 0; bRet && i < propNodeList.Count; i++)
					{
						System.Xml.XmlNode propNode = propNodeList.Item(i);
						string propName = propNode.Attributes["name"].Value;
						string propValue = propNode.Attributes["value"].Value;
						aPropNames.Add(propName);
						aPropValues.Add(propValue);
					}
				}
				for (int i = 0; i < aPropNames.Count; i++)
				{
					string propName = (string) aPropNames[i];
					string propValue = (string) aPropValues[i];
					SetDefaultPropertyValues(bp, new string[] {propName}, new string[] {propValue});
					// Uses &= rather than a guarded loop, so every default is still applied after
					// one check fails; the later sections then skip because bRet is false.
					bRet &= IsPropertyExist(propName, bp);
				}

				// submit sequence node
				System.Xml.XmlNode submitSequenceNode = dialogNode.SelectSingleNode("submitsequence");
				if (bRet && submitSequenceNode != null)
				{
					System.Xml.XmlNodeList propNodeList = submitSequenceNode.SelectNodes("tag");
					for (int i = 0; bRet && i < propNodeList.Count; i++)
					{
						string propertyStr = propNodeList.Item(i).InnerText;
						bRet = bRet && IsPropertyExist(propertyStr, bp);
					}
				}

				// widgets
				System.Xml.XmlNode widgetsNode = dialogNode.SelectSingleNode("widgets");
				if (bRet && widgetsNode != null)
				{
					// Only direct children of widgets are checked, and only those that carry a tag
					// attribute.
					System.Xml.XmlNodeList propNodeList = widgetsNode.ChildNodes;
					for (int i = 0; bRet && i < propNodeList.Count; i++)
					{
						System.Xml.XmlAttribute propAttribute = propNodeList.Item(i).Attributes["tag"];
						if (propAttribute != null)
						{
							string propertyStr = propAttribute.Value;
							bRet = bRet && IsPropertyExist(propertyStr, bp);
						}
					}
				}
				System.Runtime.InteropServices.Marshal.ReleaseComObject(bp);
			}
			catch
			{
			}

			return bRet;
		}

		/// <summary>
		/// Searches each top-level property tree for the dotted name and returns on the first
		/// match. Each child COM wrapper is released as soon as it has been checked.
		/// </summary>
		private bool IsPropertyExist(string propertyName, IBreakpoint bp)
		{
			if (bp != null)
			{
				bool bRet = false;
				IBreakpointProperties rootProp;
				rootProp = bp.Properties;
				for (int i = 0; !bRet && (i < rootProp.Count); i++)
				{
					IBreakpointProperty curProp = (IBreakpointProperty) rootProp.Item(i);
					bRet = IsPropertyExistHelper(propertyName, curProp, curProp.Name);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(curProp);
				}
				System.Runtime.InteropServices.Marshal.ReleaseComObject(rootProp);
				return bRet;
			}
			return false;
		}

		/// <summary>
		/// Builds dotted paths while descending. For example, top-level "Action" with child "Halt"
		/// is compared as "Action.Halt". The search is depth-first across all subtrees until one
		/// path equals the name.
		/// </summary>
		private bool IsPropertyExistHelper(string propertyName, IBreakpointProperty property, string currentName)
		{
			// Found the propery by recursively check the name value
			if (propertyName.Equals(currentName))
				return true;

			if ( propertyName.IndexOf(currentName) == 0 && currentName.Length > propertyName.Length)
				return false;

			bool bRet = false;
			IBreakpointProperties subProperties;
			subProperties = property.SubProperties;
			for (int i = 0; !bRet && i < subProperties.Count; i++)
			{
				IBreakpointProperty subProperty = (IBreakpointProperty) subProperties.Item(i);
				bRet = IsPropertyExistHelper(propertyName, subProperty, currentName + "." + subProperty.Name);
				System.Runtime.InteropServices.Marshal.ReleaseComObject(subProperty);
			}
			System.Runtime.InteropServices.Marshal.ReleaseComObject(subProperties);
			return bRet;
		}


		//
		// Breakpoint Template Data Provider interfaces
		//
		public int GetTemplateCount()
		{
			return m_DataSrcDoc.Count;
		}

		public string GetTemplateName(int nItem)
		{
			// Out-of-range indexes and read failures return this fallback text instead of
			// throwing.
			string retVal = "Unknown Template Error";
			if (GetTemplateCount() < 1)
				return retVal;

			if (nItem < 0 || nItem > (GetTemplateCount() - 1))
				return retVal;

			try
			{
				System.Xml.XmlNode newBreakpointNode = ((System.Xml.XmlDocument) m_DataSrcDoc[nItem])["dialog"];
				retVal = newBreakpointNode.Attributes["name"].Value;
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("GetNewDialogName exception: " + e.Message);
			}
			return retVal;
		}

		public UInt32 GetTemplateType(int nItem)
		{	
			// UInt32.MaxValue marks failure, so callers must test for it before using the value as
			// a breakpoint type.
			uint retVal = UInt32.MaxValue;
			if (GetTemplateCount() < 1)
				return retVal;

			if (nItem < 0 || nItem > (GetTemplateCount() - 1))
				return retVal;

			try
			{
				System.Xml.XmlNode newBreakpointNode = ((System.Xml.XmlDocument) m_DataSrcDoc[nItem])["dialog"];
				retVal = (UInt32) UInt32.Parse(newBreakpointNode.Attributes["type"].Value);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("GetTemplateType exception: " + e.Message);
			}
			return retVal;
		}

		/// <summary>
		/// Returns the first template whose default attribute parses as true. Templates with a
		/// missing or unparsable attribute are skipped. The result is 0 when none qualifies, even
		/// with no templates at all, and TemplateSelected would reject that 0.
		/// </summary>
		public int GetDefaultTemplateIndex()
		{
			for (int i = 0; i < m_DataSrcDoc.Count; i++)
			{
				try
				{
					System.Xml.XmlNode newBreakpointNode = ((System.Xml.XmlDocument) m_DataSrcDoc[i])["dialog"];
					bool bIsDefault = bool.Parse(newBreakpointNode.Attributes["default"].Value);
					if (bIsDefault)
						return i;
				}
				catch
				{
				}
			}
			return 0;
        }

		/// <summary>
		/// Unlike the Get methods, an invalid index throws here. The previous dialog is
		/// unregistered so its callbacks stop reaching this object before the new one registers.
		/// The dialog is built from the file path recovered from the document's BaseURI, which Load
		/// set.
		/// </summary>
		public void TemplateSelected(int nItem)
		{
			if (GetTemplateCount() < 1)
				throw new Exception("Invalid nItem parameter");

			if (nItem < 0 || nItem > (GetTemplateCount() - 1))
				throw new Exception("Invalid nItem parameter");

			m_SelectedTemplateIndex = nItem;
			if (m_FlexibleDialog != null)
				m_FlexibleDialog.UnregisterCallbackListener(this);

			m_FlexibleDialog = UIBuilder.UIBuilderLib.CreateDialog();
			m_FlexibleDialog.RegisterCallbackListener(this);
			m_FlexibleDialog.DecorateDialog(new Uri(((System.Xml.XmlDocument) m_DataSrcDoc[nItem]).BaseURI).LocalPath);
			m_FlexibleDialog.DisplayDialog(this, getAutoSubmit(m_SelectedTemplateIndex));

		}

		/// <summary>
		/// No range check is made: a bad index or a missing attribute is caught and gives false.
		/// GetEnableBreakpoint defaults to true and GetOpenPropertyWindow to false in the same way.
		/// </summary>
		public bool getAutoSubmit(int nItem)
		{
			try
			{
				System.Xml.XmlNode newBreakpointNode = ((System.Xml.XmlDocument) m_DataSrcDoc[nItem])["dialog"];
				return bool.Parse(newBreakpointNode.Attributes["autoSubmit"].Value);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("getAutoSubmit exception: " + e.Message);
			}
			return false;
        }

		public bool GetEnableBreakpoint(int nItem)
		{
			try
			{
				System.Xml.XmlNode newBreakpointNode = ((System.Xml.XmlDocument) m_DataSrcDoc[nItem])["dialog"];
				return bool.Parse(newBreakpointNode.Attributes["enableBreakpoint"].Value);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("getAutoSubmit exception: " + e.Message);
			}
			return true;
		}

		public bool GetOpenPropertyWindow(int nItem)
		{
			try
			{
				System.Xml.XmlNode newBreakpointNode = ((System.Xml.XmlDocument) m_DataSrcDoc[nItem])["dialog"];
				return bool.Parse(newBreakpointNode.Attributes["openPropertyWindow"].Value);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("getAutoSubmit exception: " + e.Message);
			}
			return false;
		}


		/// <summary>
		/// The array is sized before it is filled. If a later property lacks name or value, the
		/// entries already filled are kept and the rest stay null. A template without
		/// defaultproperty throws on the null node and returns the empty array.
		/// </summary>
		public UIBuilder.IPropertyPair[] GetDefaultSetupProperties(int nItem)
		{
			UIBuilder.IPropertyPair[] items = new UIBuilder.IPropertyPair[0];
			if (GetTemplateCount() < 1)
				return items;

			if (nItem < 0 || nItem > (GetTemplateCount() - 1))
				return items;

			try
			{
				System.Xml.XmlNode newBreakpointNode = ((System.Xml.XmlDocument) m_DataSrcDoc[nItem])["dialog"];
				System.Xml.XmlNode defPropNode = (System.Xml.XmlNode) newBreakpointNode.SelectSingleNode("defaultproperty");
				System.Xml.XmlNodeList propList = (System.Xml.XmlNodeList) defPropNode.SelectNodes("property");
				items = new UIBuilder.IPropertyPair[propList.Count];
				for (int i = 0; i < propList.Count; i++)
				{
					string itemName = propList[i].Attributes["name"].Value;
					string itemValue = propList[i].Attributes["value"].Value;
					items[i] = new UIBuilder.Internal.PropertyPair(itemName, itemValue);
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("GetSetupProperties exception: " + e.Message);
			}
			return items;
		}


		/// <summary>
		/// Returns the text of each submitsequence tag in document order, or an empty array when
		/// the index is invalid or the element is missing.
		/// </summary>
		public string[] GetSubmitSequence(int nItem)
		{
			string[] retVal = new string[0];
			if (GetTemplateCount() < 1)
				return retVal;

			if (nItem < 0 || nItem > (GetTemplateCount() - 1))
				return retVal;

			try
			{
				System.Xml.XmlNode newBreakpointNode = ((System.Xml.XmlDocument) m_DataSrcDoc[nItem])["dialog"];
				System.Xml.XmlNode subSeqNode = (System.Xml.XmlNode) newBreakpointNode.SelectSingleNode("submitsequence");
				System.Xml.XmlNodeList subSeqList = (System.Xml.XmlNodeList) subSeqNode.SelectNodes("tag");
				retVal = new string[subSeqList.Count];
				for (int i = 0; i < subSeqList.Count; i++)
				{
					retVal[i] = subSeqList[i].InnerText;
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("GetSubmitSequence exception: " + e.Message);
			}

			return retVal;
		}

		/// <summary>
		/// Only a closable result clears the selection; on failure the selection is kept so the
		/// same template can be submitted again.
		/// </summary>
		public void AsyncSubmitCompleted(bool canClose, string errorMsg)
		{
			if (canClose)
				m_SelectedTemplateIndex = -1;
			
			if (m_FlexibleDialog != null)
			{
				m_FlexibleDialog.AsyncSubmitCompleted(canClose, errorMsg);
			}

		}

		//
		// IFlexItemCallback interfaces
		//
		public string[] GetStringListItem(object tag, ref int selectedIndex)
		{
			// The tag is cast to string, so the dialog must use string tags. With no subscriber
			// the list is empty and selectedIndex is left unchanged.
			if (QueryStringListEvent != null)
			{
				StringListEventArgs e = new StringListEventArgs((string) tag);
				QueryStringListEvent(e);
				selectedIndex = e.SelectedIndex;
				return e.StringList;
			}

			return new string[0];
		}

		public string GetStringItem(object tag)
		{
			if (QueryStringEvent != null)
			{
				StringEventArgs e = new StringEventArgs((string) tag);
				QueryStringEvent(e);

				return e.String;
			}

			return "";
		}

		public bool GetCheckState(object tag)
		{
			if (QueryBooleanEvent != null)
			{
				BooleanEventArgs e = new BooleanEventArgs((string) tag);
				QueryBooleanEvent(e);

				return e.Boolean;
			}

			return false;
		}

		//
		// ISubmitCallback interfaces
		//
		public bool SubmitChanges(UIBuilder.IPropertyPair[] items)
		{
			// When a subscriber exists, the selection is not cleared here; that is left to
			// AsyncSubmitCompleted. Without one, the submit counts as done, the selection is
			// cleared and the dialog may close.
			if (SubmitEvent != null)
			{
				SubmitEventArgs e = new SubmitEventArgs(items);
				SubmitEvent(e);
				return e.CanClose;
			}

			m_SelectedTemplateIndex = -1;
			return true;
        }

	}
}
