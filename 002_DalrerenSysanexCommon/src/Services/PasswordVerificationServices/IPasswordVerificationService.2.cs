/*
 * Holds a set of password rules. IsValid checks a password and returns the rules it failed through
 * the out list.
 */
namespace Dalreren.Sysanex.Common.Services.PasswordVerificationServices;

public interface IPasswordVerificationService
{
    void Add(IPasswordVerification verification);

    IEnumerable<IPasswordVerification> GetAll();

    bool IsValid(string password, out List<IPasswordVerification> failures);
}
