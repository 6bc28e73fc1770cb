/*
 * Up and Down share values 0 and 1 with Direction.
 */
namespace Dalreren.Sysanex.Common;

public enum VerticalDirection
{
	Up,
	Down
}
