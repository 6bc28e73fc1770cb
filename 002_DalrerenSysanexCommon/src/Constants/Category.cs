/*
 * Holds one named group of constants loaded from JSON and linked to its BionicConstants owner.
 * IsValid reports every problem it finds to a caller-supplied logger instead of throwing.
 * GetHashCode folds every field into one number, including each constant and metadata entry in
 * enumeration order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Constants;

public class Category
{
    public Category()
    {
        // The list is created with this category as its argument, so Constants is non-null after
        // construction. IsValid reads Constants.Count without a null check, so Constants must stay
        // non-null.
        this.Constants = new ConstantList(this);
    }
    
    [JsonIgnore]
    public BionicConstants Parent { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Type { get; set; }

    public ConstantList Constants { get; set; }

    public Dictionary<string, object> Metadata { get; set; }

    /// <summary>
    /// Type is upper-cased before comparing, so "class" or "Class" gives Class. Any other text, and
    /// null, gives Enum.
    /// </summary>
    [JsonIgnore]
    public CategoryType CategoryType => this.Type != null && this.Type.ToUpper().Equals("CLASS") ? CategoryType.Class : CategoryType.Enum;

    public override int GetHashCode()
    {
        // Each step multiplies by 23 and adds one term, so the result depends on field and element
        // order. A null Constants or Metadata contributes only the multiply, and a null constant
        // adds 0.
        var hash = 17;
        hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Name);
        hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Description);
        hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Type);
        if (this.Constants == null)
            hash = hash * 23;
        else
            foreach (var constant in this.Constants)
                hash = (hash * 23) + (constant != null ? constant.GetHashCode() : 0);
        if (this.Metadata == null)
        {
            hash = hash * 23;
        }
        else
        {
            foreach (KeyValuePair<string, object> keyValuePair in this.Metadata)
            {
                hash = (hash * 23) + CRC16Utils.SafeCRC16(keyValuePair.Key);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(keyValuePair.Value);
            }

        }
        return hash;
    }

    public bool IsValid(Action<string> errorLogger)
    {
        var retVal = true;
        if (Parent == null)
        {
            errorLogger($"Category {Name} is not linked to a parent!");
            retVal = false;
        }
        if (string.IsNullOrEmpty(Description))
        {
            errorLogger($"Category {Name} has no description!");
            retVal = false;
        }
        // An empty constant list is logged but does not change the result. The per-constant checks
        // run only when constants exist.
        if (Constants.Count == 0)
            errorLogger($"Category {Name} has no constants!");
        else
        {
            if (!Constants.IsValid(errorLogger))
                retVal = false;
            if (this.CategoryType == CategoryType.Enum)
            {
                // Maps each value to the first constant name that used it. For example, A=1
                // followed by B=1 logs duplicate value 1 for A and B and returns false. Class
                // categories skip this check.
                Dictionary<long, string> dictionary = new Dictionary<long, string>();
                foreach (Constant constant in this.Constants)
                {
                    if (dictionary.ContainsKey(constant.LongValue()))
                    {
                        string str = dictionary[constant.LongValue()];
                        string error = "Error: Enum " + Name + " has duplicate value " + constant.LongValue().ToString() + " for " + str + " and " + constant.Name;
                        errorLogger(error);
                        retVal = false;
                    }
                    else
                        dictionary.Add(constant.LongValue(), constant.Name);
                }
            }
        }
        return retVal;
    }
}
