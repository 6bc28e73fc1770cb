/*
 * Gives every enum value a DisplayName property. It returns the Name from the matching member's
 * [Display] attribute, or else ToString(). The fallback also covers combined flags or undefined
 * numbers, which match no member.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Dalreren.Sysanex.Common.Maui.Extensions;

public static class EnumExtensions
{
    extension(Enum value)
    {
        public string DisplayName
        {
            get
            {
                var memberInfo = value.GetType().GetMember(value.ToString());

                return memberInfo.Length is 0
                    ? value.ToString()
                    : memberInfo[0].GetCustomAttribute<DisplayAttribute>()?.GetName()
                      ?? value.ToString();
            }
        }
    }
}
