/*
 * Generic validation rule: Check tests a value, and ValidationMessage holds its message text.
 */
namespace Dalreren.Sysanex.Common.Maui.Validators
{
    public interface IValidationRule<TItem>
    {
        string ValidationMessage { get; set; }
        bool Check(TItem value);
    }
}
