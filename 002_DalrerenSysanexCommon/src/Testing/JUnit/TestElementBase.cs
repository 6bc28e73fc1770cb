/*
 * Common root of every JUnit element: each one renders a tag named after its lower-cased class,
 * with id, name and time attributes. Time uses invariant culture, so 1.5 is written with a point
 * whatever the machine's locale.
 */
using System.Xml.Linq;

namespace Dalreren.Sysanex.Common.Testing.JUnit
{
    public abstract class TestElementBase
    {
        public abstract double Time { get; }

        public string Id { get; set; }
        public string Name { get; set; }

        public virtual XElement GetElement()
        {
            return new XElement(this.GetType().Name.ToLower(),
                new XAttribute("id", this.Id),
                new XAttribute("name", this.Name),
                new XAttribute("time", this.Time.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? ""));
        }
    }
}
