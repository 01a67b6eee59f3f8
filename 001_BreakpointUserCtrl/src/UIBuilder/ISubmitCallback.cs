namespace UIBuilder
{
	/// <summary>
	/// Takes a dialog's (tag, value) pairs at submit; true lets the dialog close.
	/// </summary>
	public interface ISubmitCallback
	{
		bool SubmitChanges(IPropertyPair[] items);
	}
}
