/*
 * Immutable (tag, value) pair that FlexibleDialog builds for each widget when it submits.
 */
namespace UIBuilder.Internal
{
	public class PropertyPair : IPropertyPair
	{
		private string m_Name;
		private string m_Value;

		public PropertyPair(string name, string value)
		{
			m_Name = name;
			m_Value = value;
		}

		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		public string Value
		{
			get
			{
				return m_Value;
			}
		}
	}
}
