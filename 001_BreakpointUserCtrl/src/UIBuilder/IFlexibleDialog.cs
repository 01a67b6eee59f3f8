namespace UIBuilder
{
	/// <summary>
	/// A dialog built from a template file. The listener fills the widgets when the dialog is
	/// displayed; the submit callback takes the values.
	/// </summary>
	public interface IFlexibleDialog
	{
		void RegisterCallbackListener(IFlexItemCallback listener);
		void UnregisterCallbackListener(IFlexItemCallback listener);
		void DecorateDialog(string templatePath);
		void DisplayDialog(ISubmitCallback submitCallback, bool autoSubmit);
		void AsyncSubmitCompleted(bool canClose, string errorMsg);
	}
}
