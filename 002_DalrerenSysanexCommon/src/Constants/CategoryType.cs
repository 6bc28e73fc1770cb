/*
 * Says whether a category is backed by an enum or by a class.
 */
namespace Dalreren.Sysanex.Common.Constants;

public enum CategoryType
{
    Enum  = 0,
    Class = 1
}
