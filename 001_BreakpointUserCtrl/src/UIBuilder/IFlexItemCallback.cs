namespace UIBuilder
{
	/// <summary>
	/// Fills a dialog's widgets. The tag is the widget's tag attribute in the template.
	/// </summary>
	public interface IFlexItemCallback
	{
		string[] GetStringListItem(object tag, ref int selectedIndex);
		string GetStringItem(object tag);
		bool GetCheckState(object tag);
	}
}
