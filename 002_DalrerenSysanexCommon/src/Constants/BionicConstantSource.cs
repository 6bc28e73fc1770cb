/*
 * Names three places constants can be loaded from: a resource, a JSON file or a byte array.
 */
namespace Dalreren.Sysanex.Common.Constants;

public enum BionicConstantSource
{
    Resource  = 0,
    JsonFile  = 1,
    ByteArray = 2
}
