/*
 * Defines four Direction values, Up through Right, numbered 0 to 3.
 */
using System.Reactive;
using System.Reactive.Linq;
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common;

public enum Direction
{
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3
}
