/*
 * A Document subtype that adds no members of its own.
 */
namespace Dalreren.Sysanex.Common.Models;

public class ConfigDocument : Document
{
    public ConfigDocument() : base()
    {
    }
}
