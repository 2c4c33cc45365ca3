/*
 * Tells pattern lookups and cache invalidation whether a tile is sprite or background.
 */
namespace BRIRAVAN
{
	public enum PatternType
	{
		Sprite = 0,
		Background = 1,
	}
}
