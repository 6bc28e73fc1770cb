/*
 * Four directions. Left is 2 here but 0 in HorizontalDirection, so casting one enum to the other
 * by its number gives the wrong member.
 */
namespace Dalreren.Sysanex.Common;

public enum Direction
{
	Up,
	Down,
	Left,
	Right
}
