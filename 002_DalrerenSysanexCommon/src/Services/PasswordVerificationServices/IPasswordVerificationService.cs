/*
 * Collects password rules. IsValid checks a password and reports the failed rules through its out
 * list.
 */
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Services.PasswordVerificationServices;

public interface IPasswordVerificationService
{
    void Add(IPasswordVerification verification);

    IEnumerable<IPasswordVerification> GetAll();

    bool IsValid(string password, out List<IPasswordVerification> failures);
}
