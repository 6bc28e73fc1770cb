/*
 * Two horizontal directions. Left is 0 here but 2 in Direction.
 */
namespace Dalreren.Sysanex.Common;

public enum HorizontalDirection
{
	Left,
	Right
}
