/*
 * Keeps per-target register window layouts in XML. On construction it loads each configuration in
 * the folder's *.xml files whose device id matches the target's family, sub-family, revision and
 * type, and drops groups that are neither user defined nor among the loaded register sets. It then
 * prunes and appends registers to match each set, and builds in-memory documents for sets that
 * have no configuration. Each group is an XMLCfgStruct entry in XMLFileCache, looked up by name
 * through linear scans in the public getters and setters for register order, values and column
 * widths. The InnerXml of each entry is snapshotted at the end of construction, and
 * WriteXMLFileList saves only documents whose entries differ from that snapshot or have none.
 */
namespace RegisterWindow
{
    using System;
    using System.Diagnostics;
    using System.Collections;
    using System.Xml;
    using System.IO;

    using REGISTERWINDOWLib;

    public class XMLCoWorker
    {
        public const int DefaultRowHeight = 20;
        /// <summary>
        /// Integer width returned when a group, register or column attribute is not found;
        /// DEFAULT_COLUMN_WIDTH holds the same number as text and is written into newly created XML
        /// attributes.
        /// </summary>
        public const int DefulatColumnWidth = 150;

        private const string DEFAULT_COLUMN_WIDTH = "150";
        /// <summary>
        /// Folder scanned for *.xml files, and the directory given to files of groups created by
        /// CreateGroup or moved by RenameUserDefRegGroup.
        /// </summary>
        private string			ConfigurationFolder = null;
        private RegisterSets	RegisterSets = null;
        /// <summary>
        /// Target identity strings filled in by the constructor; together they form both the XPath
        /// filter used when loading and the prefix of new file names, so a group saved here is
        /// found again for the same target.
        /// </summary>
        private string TargetType = "";
        private string TargetFamilyId = "";
        private string TargetSubFamilyId = "";
        private string TargetRev = "";
        /// <summary>
        /// Holds XMLCfgStruct entries, one per loaded or created configuration; ReadXMLFileList and
        /// CreateGroup skip a name already present, and every lookup below scans this list in order
        /// and uses the first match.
        /// </summary>
        private ArrayList XMLFileCache = new ArrayList();
        /// <summary>
        /// Maps each entry object present at the end of construction to its InnerXml at that
        /// moment; entries added later have no key here, so WriteXMLFileList always treats them as
        /// changed.
        /// </summary>
        private Hashtable cachedXmlFile = new Hashtable();

        /// <summary>
        /// Builds the target strings from the control, then loads, filters, merges and completes
        /// the group cache, and only then takes the snapshot.
        /// </summary>
        public XMLCoWorker(_DRegisterWindow ActiveXCtrl, string ConfigurationFolder, RegisterSets RegisterSets)
        {
            this.ConfigurationFolder = ConfigurationFolder;

            this.RegisterSets = RegisterSets;

            // Any other TargetType value leaves the string empty, and that empty string then
            // appears in the XPath filter and in new file names.
            if (ActiveXCtrl.TargetType == (int)TARGET_TYPE.TARGET_TYPE_EMU)
            {
                TargetType = "EMU";
            }
            else if (ActiveXCtrl.TargetType ==  (int)TARGET_TYPE.TARGET_TYPE_SIM)
            {
                TargetType = "SIM";
            }
            else if (ActiveXCtrl.TargetType ==  (int)TARGET_TYPE.TARGET_TYPE_DSK)
            {
                TargetType = "DSK";
            }
            TargetFamilyId		= ActiveXCtrl.TargetFamilyId.ToString();
            // Sub-family is written in hex without a prefix, e.g. 33 becomes "21", while family
            // and revision are written in decimal.
            TargetSubFamilyId	= ActiveXCtrl.TargetSubFamilyId.ToString("X");
            TargetRev			= ActiveXCtrl.TargetRev.ToString();

            // Revision is zero-padded to two characters, e.g. 1 becomes "01"; values of two or
            // more digits are left unchanged.
            TargetRev			= TargetRev.PadLeft( 2, '0');

            // Each step works on the cache the previous one left: filtering removes groups before
            // merging, and CreateNewRegisterXML sees only the groups that remain, so it builds
            // groups for exactly the register sets without a kept configuration.
            ReadXMLFileList(ConfigurationFolder);

            FilterUnsupportedRegisterGroup();

            MergeFilterSupportedRegister();

            CreateNewRegisterXML();
            
            // The snapshot is taken after filtering and merging, so those automatic edits, and the
            // groups built just above, are written only if something changes them later.
            for(int i = 0; i < XMLFileCache.Count; i++)
            {
                // The key is the entry object itself, so a lookup only succeeds for that same
                // object, not for a new entry built from the same data.
                cachedXmlFile.Add(XMLFileCache[i], ((XMLCfgStruct)XMLFileCache[i]).xmlNode.InnerXml);
            }
        }

        /// <summary>
        /// Calls CreateGroup for every register set whose name has no entry in XMLFileCache; a set
        /// whose name cannot be read is treated as having no entry and is passed to CreateGroup as
        /// well.
        /// </summary>
        private void CreateNewRegisterXML()
        {
            for(int i = 0; i < this.RegisterSets.GetNumOfRegisterSet(); i++)
            {
             // if this register group has its xml file in the configration folder, there exist an item in XMLFileCache
             // otherwise, need to call CreateGroup to create a new xml file.
                
                bool bFoundXMLFileCache = false;
                
                //if found, skip this group, otherwise will create new
                
                string regName = null;
                // Compares with cfgName, which for loaded entries is the configuration's id
                // attribute, so the XML id must equal the register set name exactly, case
                // included.
                if (this.RegisterSets.GetRegisterSetName(i, out regName))
                {
                    for (int j = 0 ; j < XMLFileCache.Count; j++)
                    {
                        XMLCfgStruct xmlCfgStruct = (XMLCfgStruct) XMLFileCache[j];
                        if (xmlCfgStruct.cfgName == regName)
                        {
                            bFoundXMLFileCache = true;
                            break;
                        }
                    }
                }
                
                if (!bFoundXMLFileCache)
                {
                 // Get register group
                    RegisterSet regSet = null;
                    // CreateGroup itself refuses a GroupName that already matches a cached id, and
                    // the group it builds stays in memory until WriteXMLFileList saves it.
                    if (this.RegisterSets.GetRegisterSet(i, out regSet))
                    {
                     // create
                        CreateGroup(regSet);
                    }
                }
            }
        }

        //
        // Filter out register groups that are neither user defined nor
        // among the loaded register sets.
        //
        private void FilterUnsupportedRegisterGroup()
        {
            // Walks backwards so that RemoveAt shifts only entries that have already been checked.
            for(int i = XMLFileCache.Count - 1; i >= 0; i--)
            {
                string registerSetName = null;
                bool bRequired = false;

                string regGroupName = ((XMLCfgStruct)XMLFileCache[i]).cfgName;
                // Each cached configuration is expected to carry a user_define attribute; ToLower
                // makes the test case-insensitive, so "True" or "TRUE" also keeps the group.
                string regGroupID = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["user_define"]).Value.ToString();
                regGroupID = regGroupID.ToLower();

                if (regGroupID == "true")
                {
                    bRequired = true;
                }

                // The register set names are searched only for groups that the user_define flag
                // has not already kept.
                for(int j = 0; !bRequired && j < this.RegisterSets.GetNumOfRegisterSet(); j++)
                {
                    this.RegisterSets.GetRegisterSetName(j, out registerSetName);
                    if (registerSetName == regGroupName)
                    {
                        bRequired = true;
                        break;
                    }
                }

                if (bRequired == false)
                {
                    // Removal affects only the cache; the group's file on disk is not touched.
                    Trace.WriteLine("Removing \"" + regGroupName + "\" register group...");
                    XMLFileCache.RemoveAt(i);
                }
            }
        }

        //
        // Remove register setting which doesn't exist in invoked GEL file.
        //
        private void FilterRegister(RegisterSet RegisterSet, ref XmlNode Node)
        {
            // Takes the first registers child of the configuration; iterating backwards lets
            // RemoveChild drop an item without skipping the one after it.
            XmlNode regListNode = SelectSiblingNode(Node, "registers");
            for(int k = regListNode.ChildNodes.Count - 1; k >= 0; k--)
            {
                try
                {
                    // A child without an id attribute, or with no attributes at all such as a
                    // comment node, throws here and is removed by the catch too, so only registers
                    // the set accepts remain.
                    if (RegisterSet.IsValidRegister(regListNode.ChildNodes[k].Attributes["id"].Value) == false)
                    {
                        regListNode.RemoveChild(regListNode.ChildNodes[k]);
                    }

                }
                catch
                {
                    try
                    {
                        regListNode.RemoveChild(regListNode.ChildNodes[k]);
                    }
                    catch {}
                }
            }


        }

        //
        // Append new register, which exists in GEL but not in XML, to the tailer of XML node list
        // Registers in XML node list remain their order, only new registers which is loaded from GEL 
        // will append to the tailer of XML automatically
        //
        private void MergeRegister(RegisterSet RegisterSet, ref XmlNode Node)
        {
            // Registers already in the XML keep their order, and set registers not yet listed are
            // appended at the end with default widths. A duplicate id in the XML makes
            // Hashtable.Add throw, and the outer catch then ends the merge before anything is
            // appended.
            try
            {
                XmlNode regListNode = SelectSiblingNode(Node, "registers");

                int k = regListNode.ChildNodes.Count;
                Hashtable childHash = new Hashtable();
                for(int n = 0; n < k; n++)
                {
                    // Every existing id is indexed first, so each register of the set is checked
                    // with one hashtable lookup instead of a scan of the list.
                    childHash.Add(regListNode.ChildNodes[n].Attributes["id"].Value, true);
                }

                for(int i = 0; i < RegisterSet.GetNumOfRegisters(); i++)
                {
                    string theRegisterID = null;
                    if (RegisterSet.GetRegisterID(i, out theRegisterID))
                    {
                        // The table only stores true, so an id that is not present yields null and
                        // marks the register as new.
                        bool bRequired = !(childHash[theRegisterID]==null);
                        
                        if (!bRequired)
                        { //append new register item
                            
                            // Nodes are created from the list's owning document so they can be
                            // appended to it; the Register element gets id, id_width and
                            // value_width, the same shape CreateGroup and AddRegToUserDefRegGroup
                            // produce.
                            XmlElement registerNode = regListNode.OwnerDocument.CreateElement("Register");
                            
                            //create id attribute
                            XmlAttribute registerID = regListNode.OwnerDocument.CreateAttribute("id");
                            registerID.Value = theRegisterID;
                            registerNode.Attributes.Append(registerID);

                            //create id width attribute, set default width
                            XmlAttribute registerNameWidth = regListNode.OwnerDocument.CreateAttribute("id_width");
                            registerNameWidth.Value = DEFAULT_COLUMN_WIDTH;
                            registerNode.Attributes.Append(registerNameWidth);

                            //create value width attribute, set default width
                            XmlAttribute registerValueWidth = regListNode.OwnerDocument.CreateAttribute("value_width");
                            registerValueWidth.Value = DEFAULT_COLUMN_WIDTH;
                            registerNode.Attributes.Append(registerValueWidth);

                            //append this node to registers node list
                            regListNode.AppendChild(registerNode);
                        }                        
                    }
                }                
            }
            catch {}
        }

        //
        // Filter out XMLFileCache list base register set in GEL lists
        //
        private void MergeFilterSupportedRegister()
        {
            // Only entries whose cfgName names a loaded register set are reconciled; user-defined
            // groups with other names are left exactly as loaded.
            for(int i = 0; i < XMLFileCache.Count; i++)
            {
                string theName = ((XMLCfgStruct)XMLFileCache[i]).cfgName;
                XmlNode theNode = ((XMLCfgStruct)XMLFileCache[i]).xmlNode;

                bool bRequired = RegisterSets.IsValidRegisterSet(theName);

                if (bRequired)
                {
                    RegisterSet theRegisterSet = null;
                    if(RegisterSets.GetRegisterSet(theName, ref theRegisterSet))
                    {
                        // Filtering runs before merging, so stale registers are gone before the
                        // set's new ones are appended at the end.
                        FilterRegister(theRegisterSet, ref theNode);
                        MergeRegister(theRegisterSet, ref theNode);
                    }
                }
            }
        }


        /// <summary>
        /// Read the XML file list in selecetd config folder
        /// </summary>
        /// <param name="ConfigurationFolder"></param>
        private void ReadXMLFileList(string ConfigurationFolder)
        {
            // Emptied first, so the cache reflects only the files read by this call.
            XMLFileCache.Clear();
            string[] FilePaths = null;

            // A missing or unreadable folder leaves FilePaths null, and the loop below then loads
            // nothing.
            try
            {
                FilePaths = Directory.GetFiles(ConfigurationFolder, "*.xml");
            }
            catch (Exception) { }

            for (int i = 0; FilePaths != null && i < FilePaths.Length; i++)
            {
                XmlDocument doc = new XmlDocument();
                XmlTextReader reader = new XmlTextReader(FilePaths[i]);
                // With no resolver, DTDs and external entities referenced by the file are not
                // fetched. A malformed file throws out of doc.Load and out of the constructor, with
                // the reader closed.
                reader.XmlResolver = null;
                try
                {
                    // The finally closes the reader whether or not Load succeeds.
                    doc.Load(reader);
                }
                finally
                {
                    reader.Close();
                }

                //search family/sub_family and device
                string SearchIndex = "/configurations/configuration/device/id[@family = \"" +
                    TargetFamilyId + "\" and @sub_family = \"" + TargetSubFamilyId + "\" and @revision = \"" + TargetRev
                    + "\" and @type = \"" + TargetType + "\"]";

                // One file may hold several matching configurations, and each is handled as its
                // own group.
                XmlNodeList theNodesList = doc.SelectNodes(SearchIndex);
                string cfgName = "";

                for (int j = 0; j < theNodesList.Count; j++)
                {
                    // The matched id sits under device, which sits under configuration, so two
                    // ParentNode steps reach the configuration element whose id attribute names
                    // the group.
                    XmlNode deviceNode = theNodesList[j].ParentNode.ParentNode;
                    cfgName = deviceNode.Attributes["id"].Value;

                    bool bRequired = false;

                    // A name already cached, from this file or an earlier one, is skipped, so the
                    // first configuration read under a name wins and later ones with the same name
                    // are never edited or saved.
                    for (int k = 0; k < XMLFileCache.Count; k++)
                    {
                        if (((XMLCfgStruct)XMLFileCache[k]).cfgName == cfgName)
                        {
                            bRequired = true;
                            break;
                        }
                    }

                    if (!bRequired)
                    {
                        // Entries from one file share a single XmlDocument, so saving any of them
                        // writes every configuration in that file.
                        XMLCfgStruct xmlCfgStruct = new XMLCfgStruct(doc, deviceNode, cfgName, FilePaths[i]);
                        XMLFileCache.Add(xmlCfgStruct);
                    }
                }
            }
        }

        /// <summary>
        /// Write remaining register list (XMLFileCache.Items)
        /// </summary>
        public void WriteXMLFileList()
        {
            // Compares each entry's current InnerXml with its snapshot and saves the entry's whole
            // document to its filename only when they differ; a failed save is traced and the
            // remaining entries are still tried.
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                try
                {                    	
				    string newObjectInnerXml = ((XMLCfgStruct)XMLFileCache[i]).xmlNode.InnerXml;
				    // For entries created after construction this is null, so Equals returns false
				    // and the document is saved.
				    string oldObjectInnerXml = cachedXmlFile[XMLFileCache[i]] as string;
				
				    if (!newObjectInnerXml.Equals(oldObjectInnerXml))
				    {
					    string outputFileName = ((XMLCfgStruct)XMLFileCache[i]).filename;
					    ((XMLCfgStruct)XMLFileCache[i]).xmlDoc.Save(outputFileName);
                    }
                }
                catch (Exception e) 
                {
                    Trace.WriteLine("Register Window Exception: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Treats each cfgName as a path of ';'-separated parts and returns the distinct parts one
        /// level below NodePath; an empty NodePath returns the distinct first parts. With cfgName
        /// "Core;CPU;Status", NodePath "" yields "Core", "Core" yields "CPU", "Core;CPU" yields
        /// "Status", and "Core;CPU;Status" yields nothing.
        /// </summary>
        public ArrayList GetChildNodes(string NodePath)
        {
            ArrayList theChildNodes = new ArrayList();

            char[] SeperatartorList = { ';' };
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                string fullname = ((XMLCfgStruct)XMLFileCache[i]).cfgName;
                string childPath = NodePath;

                int pos1 = fullname.IndexOfAny(SeperatartorList);
                int pos2 = childPath.IndexOfAny(SeperatartorList);

                // At the top level only the first part of each name is collected, with Contains
                // keeping each part once.
                if (NodePath == "")
                {
                    string nodeName = "";
                    if (pos1 < 0)
                    {
                        nodeName = fullname;
                    }
                    else
                    {
                        nodeName = fullname.Substring(0, pos1);
                    }
                    
                    if (theChildNodes.Contains(nodeName) == false)
                    {
                        theChildNodes.Add(nodeName);
                    }
                }
                else
                {
                    string nodeName1 = "";
                    string nodeName2 = "";
                    // Each pass compares the leading part of the remaining name and path; a
                    // mismatch ends the scan for this entry, and a match either records the next
                    // name part when the path is used up, or strips one part from both and
                    // repeats.
                    do
                    {
                        if (pos2 < 0)
                        {
                            nodeName2 = childPath;
                        }
                        else
                        {
                            nodeName2 = childPath.Substring(0, pos2);
                        }
                        
                        if (pos1 < 0)
                        {
                            nodeName1 = fullname;
                        }
                        else
                        {
                            nodeName1 = fullname.Substring(0, pos1);
                        }
                        
                        if (nodeName1 != nodeName2)
                        {
                            break;
                        }

                        // The path has no separator left but the name does, so the part after the
                        // matched one is a child; a name equal to the whole path has no separator
                        // left and adds nothing.
                        if ((pos2 < 0) && (pos1 >0))
                        {
                            //child!
                            string childName = "";
                            fullname = fullname.Substring(pos1 +1);
                            int childPos = fullname.IndexOfAny(SeperatartorList);

                            if (childPos < 0)
                            {
                                childName = fullname;
                            }
                            else
                            {
                                childName = fullname.Substring(0, childPos);
                            }

                            // Another name with the same prefix already added this child, so it is
                            // not listed twice.
                            if (theChildNodes.Contains(childName) == true)
                            {
                                break;
                            }

                            theChildNodes.Add(childName);
                            break;
                        }
                        else
                        {
                            // Both strings drop their first part; when a string has no separator
                            // its position is -1, so Substring(0) leaves it whole, and the loop
                            // ends once neither string has a separator.
                            fullname = fullname.Substring(pos1 +1);
                            childPath = childPath.Substring(pos2 +1);
                            pos1 = fullname.IndexOfAny(SeperatartorList);
                            pos2 = childPath.IndexOfAny(SeperatartorList);
                        }		
                    }while(pos1 >= 0 || pos2 >=0 );
                }          
            }

            return theChildNodes;
        }

        /// <summary>
        /// Runs the full GetChildNodes scan and only checks whether it found anything.
        /// </summary>
        public bool HasChildNode(string NodePath)
        {
            ArrayList childNodeList = GetChildNodes(NodePath);
            if (childNodeList.Count >0)
            {
                return true;   
            }
            return false;
        }

        /// <summary>
        /// Counts every child of the group's first registers element, or returns 0 when no cfgName
        /// equals NodePath.
        /// </summary>
        public int GetNumOfRegister(string NodePath)
        {
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "registers");
                    return theRegisterNode.ChildNodes.Count;
                }
            }
            return 0;
        }
        
        /// <summary>
        /// Reads an integer attribute, id_width or value_width, from the Index-th register of the
        /// named group. It returns DefulatColumnWidth when no group matches, the registers element
        /// is absent or Index lies outside 0 to count minus one, but 0 when the attribute is absent
        /// or not an integer.
        /// </summary>
        private int GetRegisterColWidthByIndex(string NodePath, int Index, string Attribute)
        {
            int theWidth = DefulatColumnWidth;
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "registers");
                    Trace.Assert(theRegisterNode != null);
                    
                    if ((theRegisterNode == null) ||  Index < 0)
                    {
                        return theWidth;
                    }

                    if (Index >= theRegisterNode.ChildNodes.Count)
                    {
                        return theWidth;
                    }

                    try
                    {
                        theWidth = int.Parse(theRegisterNode.ChildNodes[Index].Attributes[Attribute].Value.ToString());
                    }
                    catch(Exception) 
                    {
                        return 0;
                    }
                    break;
                }
            }
            return theWidth;
        }

        /// <summary>
        /// Returns the col_width attribute of the group's bitfield element, or 0 when the group,
        /// element or attribute is absent or the text is not an integer.
        /// </summary>
        public int GetBitfieldColWidth(string NodePath)
        {
            int theWidth = 0;
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theBitFieldNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "bitfield");
                    try
                    {
                        theWidth = int.Parse(theBitFieldNode.Attributes["col_width"].Value);
                    }
                    catch(Exception) 
                    {
                    }
                    return theWidth;
                }
            }
            return theWidth;
        }

        /// <summary>
        /// Stores a width in attribute "c" plus Index on the group's col_width element, e.g. Index
        /// 3 gives c3, creating the attribute on first use; returns false if the group or its
        /// col_width element is absent.
        /// </summary>
        public bool setRegisterColWidth(string NodePath, int Index, int Width)
        {
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegWidthNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "col_width");
                    if (theRegWidthNode == null)
                    {
                        return false;
                    }

                    string columnName = "c" + Index.ToString("d");
                    XmlAttribute rowHeightAttrib = theRegWidthNode.Attributes[columnName];

                    if (rowHeightAttrib == null)
                    {
                        XmlDocument doc = ((XMLCfgStruct) this.XMLFileCache[i]).xmlDoc;
                        rowHeightAttrib = doc.CreateAttribute(columnName);
                        theRegWidthNode.Attributes.Append(rowHeightAttrib);
                    }

                    // Only the in-memory document changes; the value reaches disk when
                    // WriteXMLFileList sees the changed InnerXml.
                    rowHeightAttrib.Value = Width.ToString();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the "c" plus Index attribute written by setRegisterColWidth; an unknown group,
        /// negative Index, absent attribute or non-integer text all give DefulatColumnWidth.
        /// </summary>
        public int getRegisterColWidth(string NodePath, int Index)
        {
            int theWidth = DefulatColumnWidth;
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegWidthNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "col_width");
                    Trace.Assert(theRegWidthNode != null);
                    
                    if ((theRegWidthNode == null) ||  Index < 0)
                    {
                        return theWidth;
                    }

                    try
                    {
                        string columnName = "c" + Index.ToString("d");
                        if (theRegWidthNode.Attributes[columnName] != null)
                        {
                            theWidth = int.Parse(theRegWidthNode.Attributes[columnName].Value.ToString());
                        }

                    }
                    catch
                    {
                        return theWidth;
                    }
                    break;
                }
            }
            return theWidth;
        }

        /// <summary>
        /// Name column width, taken from the register's id_width attribute.
        /// </summary>
        public int GetRegisterNameColWidth(string NodePath, int Index)
        {
            return GetRegisterColWidthByIndex(NodePath, Index, "id_width");
        }

        /// <summary>
        /// Value column width, taken from the register's value_width attribute.
        /// </summary>
        public int GetRegisterValueColWidth(string NodePath, int Index)
        {
            return GetRegisterColWidthByIndex(NodePath, Index, "value_width");
        }

        /// <summary>
        /// Overwrites an existing width attribute on the Index-th register; an unknown group or
        /// out-of-range Index returns false. The attribute must already exist, as it does on every
        /// register this class creates.
        /// </summary>
        private bool SetRegisterColWidthByIndex(string NodePath, int Index, string WidthAttribute, int Width)
        {
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "registers");
                    
                    if ((Index >= theRegisterNode.ChildNodes.Count) || (Index < 0))
                    {
                        return false;
                    }

                    theRegisterNode.ChildNodes[Index].Attributes[WidthAttribute].Value = Width.ToString();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Overwrites col_width on the group's bitfield element, which CreateGroup always creates;
        /// returns false only when no group matches.
        /// </summary>
        public bool SetBitfieldColWidth(string NodePath, int Width)
        {
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "bitfield");
                    theRegisterNode.Attributes["col_width"].Value = Width.ToString();
                    return true;
                }
            }
            return false;
        }

        public bool SetRegisterNameColWidth(string NodePath, int Index, int Width)
        {
            return SetRegisterColWidthByIndex(NodePath, Index, "id_width", Width);
        }

        public bool SetRegisterValueColWidth(string NodePath, int Index, int Width)
        {
            return SetRegisterColWidthByIndex(NodePath, Index, "value_width", Width);
        }

        /// <summary>
        /// Returns the id of the Index-th register, or an empty string when the group is unknown,
        /// Index is out of range or the register has no id attribute.
        /// </summary>
        public string GetRegisterNameByIndex(string NodePath, int Index)
        {
            string theRegisterName = "";
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "registers");
            
                    if ((Index >= theRegisterNode.ChildNodes.Count) || (Index < 0))
                    {
                        return theRegisterName;
                    }

                    XmlAttribute nameNode = theRegisterNode.ChildNodes[Index].Attributes["id"];
                    if (nameNode == null)
                    {
                        break;
                    }
                    theRegisterName = nameNode.Value;
                    break;
                }
            }
            return theRegisterName;
        }

        /// <summary>
        /// A register's value is the text content of its Register element, which is empty for
        /// registers this class creates until SetRegisterValueByIndex fills it.
        /// </summary>
        public string GetRegisterValueByIndex(string NodePath, int Index)
        {
            string theRegisterValue = "";
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "registers");

                    if ((Index >= theRegisterNode.ChildNodes.Count) || (Index < 0))
                    {
                        return theRegisterValue;
                    }
                    theRegisterValue = theRegisterNode.ChildNodes[Index].InnerText;
                    break;
                }
            }
            return theRegisterValue;
        }

        /// <summary>
        /// Replaces the text content of the Index-th register; an unknown group or out-of-range
        /// Index does nothing, and a failure is only traced, so the caller gets no indication
        /// either way.
        /// </summary>
        public void SetRegisterValueByIndex(string NodePath, int Index, string NewValue)
        {
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "registers");
                    
                    if ((Index >= theRegisterNode.ChildNodes.Count) || (Index < 0))
                    {
                        return;
                    }

                    try 
                    {
                        theRegisterNode.ChildNodes[Index].InnerText = NewValue;
                    }
                    catch(Exception ex) 
                    {
                        Trace.WriteLine("Register Window Exception: " + ex.Message);
                    }
                    return;
                }
            }
            return;
        }

        /// <summary>
        /// Moves the register at FromIndex next to the one at ToIndex, before or after it as
        /// InsertBefore says. ToIndex is clamped to the list, e.g. with 5 registers a ToIndex of 9
        /// becomes 4 and -2 becomes 0.
        /// </summary>
        public void MoveRegister(string NodePath, int FromIndex, int ToIndex, bool InsertBefore)
        {
            for (int i = 0; i < this.XMLFileCache.Count; i++)
            {
                if (NodePath == ((XMLCfgStruct) this.XMLFileCache[i]).cfgName)
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct) this.XMLFileCache[i]).xmlNode, "registers");

                    if (ToIndex >= theRegisterNode.ChildNodes.Count)
                    {
                        ToIndex = theRegisterNode.ChildNodes.Count - 1;
                    }

                    if (ToIndex < 0)
                    {
                        ToIndex = 0;
                    }
                    
                    XmlNode sourceRegNode  = theRegisterNode.ChildNodes[FromIndex];
                    XmlNode targetRegNode  = theRegisterNode.ChildNodes[ToIndex];

                    if (InsertBefore)
                    {
                        // The source node is already a child, so InsertBefore and InsertAfter take
                        // it out of its old place first and the number of registers stays the
                        // same.
                        theRegisterNode.InsertBefore(sourceRegNode, targetRegNode);
                    }
                    else
                    {
                        theRegisterNode.InsertAfter(sourceRegNode, targetRegNode);
                    }

                    return;
                }
            }
            return;
        }

        /// <summary>
        /// Lists the id of every cached configuration whose user_define is "true" in any letter
        /// case, in cache order.
        /// </summary>
        public ArrayList GetUserDefRegGroups()
        {
            ArrayList registerGroupList = new ArrayList();
            for(int i = 0; i < XMLFileCache.Count; i++)
            {
                string bUserDefined = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["user_define"]).Value.ToString();
                bUserDefined = bUserDefined.ToLower();
                
                if (bUserDefined == "true")
                {
                    string RegGroupID = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value.ToString();
                    registerGroupList.Add(RegGroupID);
                }
            }
            return registerGroupList;
        }

        /// <summary>
        /// Only register sets with a negative GroupID are accepted; CreateGroup then marks the
        /// configuration user_define="true" and returns false on a name already in use or on a
        /// build failure.
        /// </summary>
        public bool CreateUserDefRegGroup(RegisterSet regSet)
        {
            if (regSet.GroupID >= 0)
            {
                return false;
            }

            return	CreateGroup(regSet);
        }

        /// <summary>
        /// Renames a user-defined group in memory by changing its id attribute and cfgName, points
        /// it at a new file and deletes the old one; an empty or whitespace-only new name is
        /// refused with false.
        /// </summary>
        public bool RenameUserDefRegGroup(string OldGroupName, string NewGroupName)
        {

            if (NewGroupName.Trim().Length == 0)
            {
                return false;
            }

            for(int i = 0; i < XMLFileCache.Count; i++)
            {
                string bUserDefined = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["user_define"]).Value.ToString();
                bUserDefined = bUserDefined.ToLower();
                if (bUserDefined == "true")
                {
                    string GroupName = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value.ToString();

                    if (GroupName == OldGroupName)
                    {
                        try
                        {
                            XMLCfgStruct RenamedCfg = (XMLCfgStruct)XMLFileCache[i];
                            ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value = NewGroupName;
                            ((XMLCfgStruct)XMLFileCache[i]).cfgName = NewGroupName;
                            // The group moves to the file CreateGroup names after the new name, so a
                            // new group may take the old name and file; the entry has no snapshot, so
                            // WriteXMLFileList saves it.
                            string fileName = "TMS" + TargetFamilyId + "C" + TargetSubFamilyId + TargetRev + "_" + TargetType + "_" + NewGroupName + ".xml";
                            XMLFileCache[i] = new XMLCfgStruct(RenamedCfg.xmlDoc, RenamedCfg.xmlNode, NewGroupName,
                                ConfigurationFolder + "\\" + fileName.Replace("\\", "_").Replace("/", "_"));
                            // The old file is deleted at once, while the renamed document exists
                            // only in memory until WriteXMLFileList runs; any exception here is
                            // swallowed and true is still returned once the group was found.
                            File.Delete(RenamedCfg.filename);
                        }
                        catch{}
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the group's file before dropping its cache entry; File.Delete does not throw for
        /// a file that does not exist, so a group never saved is still removed, while a failed
        /// delete keeps the entry and returns false.
        /// </summary>
        public bool RemoveUserDefRegGroup(string GroupName)
        {
            for(int i = 0; i < XMLFileCache.Count; i++)
            {
                string bUserDefined = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["user_define"]).Value.ToString();
                bUserDefined = bUserDefined.ToLower();
                
                if (bUserDefined == "true")
                {

                    string group_name = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value.ToString();

                    if (group_name == GroupName)
                    {
                        try
                        {
                            File.Delete(((XMLCfgStruct)XMLFileCache[i]).filename);
                            XMLFileCache.RemoveAt(i);
                        }
                        catch
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first register with the given id from the first user-defined group of that
        /// name; returns false when the id is absent, when a register without an id throws, or when
        /// no such group exists.
        /// </summary>
        public bool RemoveUserDefRegFromGroup(string GroupName, string RegisterID)
        {
            for(int i = 0; i < XMLFileCache.Count; i++)
            {
                string bUserDefined = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["user_define"]).Value.ToString();
                bUserDefined = bUserDefined.ToLower();
                string theGroupName = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value.ToString();
                
                if ((bUserDefined == "true") && (theGroupName ==  GroupName))
                {
                    try
                    {
                        XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct)XMLFileCache[i]).xmlNode, "registers");
                        for(int j = 0; j < theRegisterNode.ChildNodes.Count; j++)
                        {
                            if (theRegisterNode.ChildNodes[j].Attributes["id"].Value == RegisterID)
                            {
                                theRegisterNode.RemoveChild(theRegisterNode.ChildNodes[j]);
                                return true;
                            }
                        }
                    }
                    catch {}
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends a Register with default widths to the first user-defined group named GroupName
        /// and returns false if that id is already listed; an exception while building the node is
        /// caught, and true is still returned because the group was found.
        /// </summary>
        public bool AddRegToUserDefRegGroup(string GroupName, string RegisterID)
        {
            for(int i = 0; i < XMLFileCache.Count; i++)
            {
                string bUserDefined = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["user_define"]).Value.ToString();
                bUserDefined = bUserDefined.ToLower();
                string theGroupName = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value.ToString();

                if ((bUserDefined == "true") && (theGroupName ==  GroupName))
                {
                    try
                    {
                        XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct)XMLFileCache[i]).xmlNode, "registers");
                        for(int j = 0; j < theRegisterNode.ChildNodes.Count; j++)
                        {
                            if (theRegisterNode.ChildNodes[j].Attributes["id"].Value == RegisterID)
                            {
                                return false;
                            }
                        }

                        XmlDocument doc = ((XMLCfgStruct)XMLFileCache[i]).xmlDoc;

                        XmlNode newRegisterNode = doc.CreateNode(XmlNodeType.Element, "Register", "");
                        theRegisterNode.AppendChild(newRegisterNode);
                            
                        XmlAttribute newID = doc.CreateAttribute("id");
                        newID.Value = RegisterID;
                        newRegisterNode.Attributes.Append(newID);

                        XmlAttribute registerNameWidth = doc.CreateAttribute("id_width");
                        registerNameWidth.Value = DEFAULT_COLUMN_WIDTH;
                        newRegisterNode.Attributes.Append(registerNameWidth);

                        XmlAttribute registerValueWidth = doc.CreateAttribute("value_width");
                        registerValueWidth.Value = DEFAULT_COLUMN_WIDTH;
                        newRegisterNode.Attributes.Append(registerValueWidth);

                    }
                    catch {}
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every user-defined group with that name is checked, not just the first, and the first
        /// register whose id matches returns true.
        /// </summary>
        public bool IsRegisterExistInUserDefinedGroup(string GroupName, string RegisterID)
        {
            for(int i = 0; i < XMLFileCache.Count; i++)
            {
                string bUserDefined = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["user_define"]).Value.ToString();
                bUserDefined = bUserDefined.ToLower();
                string theGroupName = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value.ToString();
                
                if ((bUserDefined == "true") && (theGroupName ==  GroupName))
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct)XMLFileCache[i]).xmlNode, "registers");
                    for(int j = 0; j < theRegisterNode.ChildNodes.Count; j++)
                    {
                        if (theRegisterNode.ChildNodes[j].Attributes["id"].Value == RegisterID)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects register ids in document order from every user-defined group named GroupName,
        /// so the list follows the order MoveRegister sets; an unknown name gives an empty list.
        /// </summary>
        public ArrayList GetRegisterFromUserDefinedGroup(string GroupName)
        {
            ArrayList theReg = new ArrayList();
            for(int i = 0; i < this.XMLFileCache.Count; i++)
            {
                string bUserDefined = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["user_define"]).Value.ToString();
                bUserDefined = bUserDefined.ToLower();
                string theGroupName = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value.ToString();
                
                if ((bUserDefined == "true") && (theGroupName ==  GroupName))
                {
                    XmlNode theRegisterNode = SelectSiblingNode(((XMLCfgStruct)XMLFileCache[i]).xmlNode, "registers");
                    for (XmlNode child = theRegisterNode.FirstChild; child != null; child = child.NextSibling)
                    {
                        theReg.Add(child.Attributes["id"].Value);
                    }
                }
            }

            return theReg;
        }

        /// <summary>
        /// Builds a new in-memory document for a register set, marks it user defined when GroupID
        /// is negative, lists every register the set reports, and adds it to XMLFileCache with a
        /// path in ConfigurationFolder; nothing is written to disk here. Returns false on a name
        /// already used by a cached configuration or on any exception while building.
        /// </summary>
        private bool CreateGroup(RegisterSet RegSet)
        {
            //Make sure no duplicate group name exist
            for(int i = 0; i < this.XMLFileCache.Count; i++)
            {
                string regGroupName = ((XmlNode)((XMLCfgStruct)XMLFileCache[i]).xmlNode.Attributes["id"]).Value.ToString();
                if (regGroupName == RegSet.GroupName)
                {
                    return false;
                }
            }

            try
            {
                XmlDocument doc = new XmlDocument();

                //<configurations>
                //  <configuration id="registers" user_define="true">
                XmlNode configurations = doc.AppendChild(doc.CreateNode(XmlNodeType.Element, "configurations", ""));

                XmlNode configration = doc.CreateNode(XmlNodeType.Element, "configuration", "");
                configurations.AppendChild(configration);

                XmlAttribute newID = doc.CreateAttribute("id");
                newID.Value = RegSet.GroupName;
                configration.Attributes.Append(newID);

                XmlAttribute customCreated = doc.CreateAttribute("user_define");
                if (RegSet.GroupID < 0)
                {
                    customCreated.Value = "true";
                }
                else
                {
                    customCreated.Value = "false";
                }
                configration.Attributes.Append(customCreated);

                //<device>
                //  <id family="6600" sub_family="21" revision="01" type="EMU"></id>
                XmlNode device = doc.CreateNode(XmlNodeType.Element, "device", "");
                configration.AppendChild(device);

                // The id element carries the same four target attributes that ReadXMLFileList
                // queries, so a saved group is loaded again for this target.
                XmlNode id = doc.CreateNode(XmlNodeType.Element, "id", "");
                device.AppendChild(id);

                XmlAttribute targetFamilyId = doc.CreateAttribute("family");
                targetFamilyId.Value = TargetFamilyId;
                id.Attributes.Append(targetFamilyId);

                XmlAttribute targetSubFamilyId = doc.CreateAttribute("sub_family");
                targetSubFamilyId.Value = TargetSubFamilyId;
                id.Attributes.Append(targetSubFamilyId);

                XmlAttribute targetRev = doc.CreateAttribute("revision");
                targetRev.Value = TargetRev;
                id.Attributes.Append(targetRev);

                XmlAttribute targetType = doc.CreateAttribute("type");
                targetType.Value = TargetType;
                id.Attributes.Append(targetType);

                // The bitfield, col_width and registers elements are the ones looked up through
                // SelectSiblingNode for widths and register lists; col_width starts with no
                // attributes and gains c0, c1 and so on through setRegisterColWidth.
                XmlNode bitfieldWidthNode = doc.CreateNode(XmlNodeType.Element, "bitfield", "");
                configration.AppendChild(bitfieldWidthNode);

                XmlAttribute bitfieldColWidth = doc.CreateAttribute("col_width");
                bitfieldColWidth.Value = DEFAULT_COLUMN_WIDTH;
                bitfieldWidthNode.Attributes.Append(bitfieldColWidth);

                XmlNode colWidth = doc.CreateNode(XmlNodeType.Element, "col_width", "");
                configration.AppendChild(colWidth);

                XmlNode registers = doc.CreateNode(XmlNodeType.Element, "registers", "");
                configration.AppendChild(registers);
                
                string theRegisterID = null;
                for(int i = 0; i < RegSet.GetNumOfRegisters(); i++)
                {
                    // A failure on one register is traced and skipped, so the remaining registers
                    // are still added.
                    try
                    {
                        if (RegSet.GetRegisterID(i, out theRegisterID))
                        {
                            XmlNode newRegister = doc.CreateNode(XmlNodeType.Element, "Register", "");
                            registers.AppendChild(newRegister);
                            
                            XmlAttribute registerID = doc.CreateAttribute("id");
                            registerID.Value = theRegisterID;
                            newRegister.Attributes.Append(registerID);

                            XmlAttribute registerNameWidth = doc.CreateAttribute("id_width");
                            registerNameWidth.Value = DEFAULT_COLUMN_WIDTH;
                            newRegister.Attributes.Append(registerNameWidth);

                            XmlAttribute registerValueWidth = doc.CreateAttribute("value_width");
                            registerValueWidth.Value = DEFAULT_COLUMN_WIDTH;
                            newRegister.Attributes.Append(registerValueWidth);
                        }
                    }
                    catch (Exception ex) 
                    {
                        Trace.WriteLine("Register Window Exception: " + ex.Message);
                    }
                }

                // With family 6600, sub-family 21, revision 01, type EMU and group name GPIO this
                // gives TMS6600C2101_EMU_GPIO.xml; slashes of either kind become underscores so
                // the name cannot add folders to the path.
                string fileName = "TMS" + TargetFamilyId + "C" + TargetSubFamilyId + TargetRev + "_" + TargetType + "_" + RegSet.GroupName + ".xml";
                fileName = fileName.Replace("\\", "_");
                fileName = fileName.Replace("/", "_");

                // The entry holds the configuration element rather than the document root, which
                // is the node the other methods search through SelectSiblingNode.
                XMLCfgStruct Result = new XMLCfgStruct(doc, configration, RegSet.GroupName, ConfigurationFolder + "\\" + fileName);
                this.XMLFileCache.Add(Result);
            }
            catch (Exception ex) 
            {
                Trace.WriteLine("Register Window Exception: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Find the first child node by name
        /// </summary>
        /// <param name="SearchXmlNode"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        private XmlNode SelectSiblingNode(XmlNode SearchXmlNode, string NodeName)
        {
            // Searches only direct children, in document order, and returns null when none has
            // that name; most callers use the result directly, so each configuration is expected
            // to contain registers, bitfield and col_width children.
            XmlNode resultNode = null;
            for (XmlNode child = SearchXmlNode.FirstChild; child != null; child = child.NextSibling)
            {
                if (child.Name == NodeName)
                {
                    resultNode = child;
                    break;
                }
            }
            return resultNode;
        }
    }
}
