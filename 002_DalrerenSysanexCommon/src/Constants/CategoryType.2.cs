/*
 * Tells whether a category is modelled as an enum or as a class.
 */
namespace Dalreren.Sysanex.Common.Constants;

public enum CategoryType
{
    Enum,
    Class
}
