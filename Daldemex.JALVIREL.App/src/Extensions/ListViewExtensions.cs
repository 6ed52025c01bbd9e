/*
 * Extends ListView with a scroll to its final item; any exception from the lookup or the scroll is
 * swallowed.
 */
namespace Daldemex.JALVIREL.App.Extensions;

public static class ListViewExtensions
{
	public static void ScrollToLast<T>(this ListView lv)
	{
		try
		{
			// scroll to last
			if (lv.ItemsSource != null && lv.ItemsSource.Cast<object>().Count() > 0)
			{
				// If an item cannot be cast to T, this throws, and the empty catch ignores it.
				var last = lv.ItemsSource.Cast<T>().LastOrDefault();

				if (last != null)
				{
					lv.ScrollTo(last, ScrollToPosition.End, true);
				}
			}
		}
		catch (Exception)
		{ }
	}
}
