/*
 * Mutable setting entry keyed by VariableId. Its value may be null and is changed in place by
 * SetValue, which the owning peripheral's upsert calls.
 */
namespace Dalreren.Sysanex.Common.Maui.Modules.BionicPeripherals.Domains.Peripherals;

public class PeripheralSetting
{
    public string VariableId { get; private set; }
    public double? Value { get; private set; }

    private PeripheralSetting()
    {
    }


    public PeripheralSetting(string variableId, double? value)
    {
        VariableId = variableId;
        Value = value;
    }
    
    public void SetValue(double? value)
    {
        Value = value;
    }
}
