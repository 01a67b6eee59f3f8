/*
 * Factory that hands out a new FlexibleDialog through its IFlexibleDialog interface.
 */
namespace UIBuilder
{
	public class UIBuilderLib
	{
		public static IFlexibleDialog CreateDialog()
		{
			return new FlexibleDialog();
		}
	}
}
