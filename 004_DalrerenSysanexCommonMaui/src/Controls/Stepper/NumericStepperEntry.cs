/*
 * Subclasses Entry with an empty constructor, so it behaves as a plain Entry.
 */
namespace Dalreren.Sysanex.Common.Maui.Controls.Stepper;

public class NumericStepperEntry : Entry
{
    
    #region constructors
    public NumericStepperEntry()
    {
        
    }

    #endregion constructors
}
