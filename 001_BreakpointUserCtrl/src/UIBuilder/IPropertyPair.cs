/*
 * Read-only name and value of one submitted dialog widget.
 */
namespace UIBuilder
{
	public interface IPropertyPair
	{
		string Name
		{
			get;
		}

		string Value
		{
			get;
		}
	}
}
