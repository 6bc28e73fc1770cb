namespace Dalreren.Sysanex.Common.Services.PasswordVerificationServices
{
    public class PasswordRegexVerificationService : IPasswordVerificationService
    {
        /// <summary>
        /// The list is static, so every service instance shares these rules and anything added
        /// through Add for the life of the process. The character-class rules are unanchored and
        /// need one match anywhere. Only the length rule uses ^ and $, and since . does not match a
        /// newline, a password containing one fails it.
        /// </summary>
        private static readonly List<IPasswordVerification> checks = new()
        {
            new PasswordRegexVerification(@"[A-Z]{1,}", "Password should contain <min/> upper case letter(s)"),
            new PasswordRegexVerification(@"([a-z]){1,}", "Password should contain <min/> lower case letter(s)"),
            new PasswordRegexVerification(@"([0-9]){1,}", "Password should contain <min/> number(s)"),
            new PasswordRegexVerification(@"^.{8,128}$", "Password length should be <min/> to <max/> characters"),
            new PasswordRegexVerification(@"[!@#$%^&*()_+=\[{\]};:<>|./?,-]{1,}",
                "Password should contain <min/> special characters <special/>"),
        };

        /// <summary>
        /// Adds a password verification rule to the collection used for validating passwords.
        /// </summary>
        /// <param name="verification">The password verification rule to add. This object defines the criteria that a password must satisfy.
        /// Cannot be null.</param>
        public void Add(IPasswordVerification verification) => checks.Add(verification);

        /// <summary>
        /// Returns an enumerable of all password checks registered by this verification service.
        /// </summary>
        /// <remarks>The returned collection reflects the current set of checks used by the password verification service.</remarks>
        /// <returns>An <see cref="IEnumerable{IPasswordVerification}"/> containing all password checks currently registered
        /// with this service. The enumerable is empty if no checks are registered.</returns>
        public IEnumerable<IPasswordVerification> GetAll() => checks;

        /// <summary>
        /// Determines whether the specified input string satisfies all configured password verification rules.
        /// </summary>
        /// <param name="input">The string to validate against the password verification rules. Cannot be null.</param>
        /// <param name="failures">When this method returns, contains a list of verification rules that the input failed to satisfy. If the
        /// input is valid, the list is empty.</param>
        /// <returns>true if the input satisfies all configured verification rules; otherwise, false.</returns>
        public bool IsValid(string input, out List<IPasswordVerification> failures)
        {
            bool result;
            failures = new List<IPasswordVerification>();
            // Every check runs even after an earlier one fails, so failures lists all unmet rules
            // in registration order, built-in rules first.
            foreach (var check in checks)
            {
                if (!check.IsValid(input))
                {
                    failures.Add(check);
                }
            }

            result = failures.Count == 0;

            return result;
        }
    }
}
