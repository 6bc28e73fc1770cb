/*
 * Names three sources a constant set can be loaded from: a resource, a JSON file or a byte array.
 */
namespace Dalreren.Sysanex.Common.Constants;

public enum BionicConstantSource
{
    Resource,
    JsonFile,
    ByteArray
}
