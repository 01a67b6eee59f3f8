using CodeComposer;

namespace BreakpointUserCtrl
{
	/// <summary>
	/// Reads a breakpoint's property tree by dotted names: "A.B" is the sub-property B of the
	/// root property A.
	/// </summary>
	public class BreakpointHelpers
	{
		/// <summary>
		/// Sets the value of the named property; false when the tree has no such property. The
		/// properties here carry no action to run after a change, so initAction is null.
		/// </summary>
		public static bool SetBreakpointPropertyValue(ref BreakpointProperties rootProperties, string propertyName, string propertyValue, out string initAction)
		{
			initAction = null;
			IBreakpointProperties properties = rootProperties;
			IBreakpointProperty property = null;
			string[] names = propertyName.Split('.');
			for (int level = 0; level < names.Length; level++)
			{
				property = null;
				for (int i = 0; i < properties.Count && property == null; i++)
				{
					IBreakpointProperty curProperty = (IBreakpointProperty) properties.Item(i);
					if (curProperty.Name == names[level])
						property = curProperty;
				}

				if (property == null)
					return false;

				properties = property.SubProperties;
			}

			property.Value = propertyValue;
			return true;
		}
	}
}
