/*
 * DocumentBase subtype that declares no members of its own.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Models;

public class Document : DocumentBase;
