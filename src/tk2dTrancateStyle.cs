/*
 * Defines tk2dTrancateStyle values: kNone plus left, center and right variants.
 */
namespace TimeManagerEngine
{
	public enum tk2dTrancateStyle
	{
		kNone,
		kTrancateLeft,
		kTrancateCenter,
		kTrancateRight
	}
}
