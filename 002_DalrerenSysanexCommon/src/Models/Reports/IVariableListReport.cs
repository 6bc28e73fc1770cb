/*
 * Lets a report expose its contents as a list of Variable objects.
 */
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Models.Reports;

public interface IVariableListReport
{
    public List<Variable> GetVariables();
}
