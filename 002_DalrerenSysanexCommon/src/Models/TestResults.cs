/*
 * A Document subtype that adds no members, so it behaves exactly like Document.
 */
namespace Dalreren.Sysanex.Common.Models;

public class TestResults : Document
{

}
