/*
 * Bundles an XML document, one of its nodes, a configuration name and a file name, all set
 * together by the constructor; afterwards only the name can change.
 */
using System.Xml;


namespace RegisterWindow
{
	public class XMLCfgStruct
	{
		public XmlDocument xmlDoc
		{
			get {return _xmlDoc;}
		}

		public XmlNode xmlNode
		{
			get {return _xmlNode;}
		}

		public string cfgName
		{
			get {return _cfgName;}
			set {_cfgName = value;}
		}

		public string filename
		{
			get {return _fileName;}
		}

		/// <summary>
		/// Stores the arguments as given without null checks, so the document and node are shared
		/// references to the caller's objects.
		/// </summary>
		public XMLCfgStruct(XmlDocument XmlDoc, XmlNode Node, string CfgName, string Filename)
		{
			_xmlDoc    = XmlDoc;
			_xmlNode   = Node;
			_cfgName   = CfgName;
			_fileName = Filename;
		}

		private XmlDocument _xmlDoc;
		private XmlNode _xmlNode;
		private string _cfgName;
		private string _fileName;

	}
}
