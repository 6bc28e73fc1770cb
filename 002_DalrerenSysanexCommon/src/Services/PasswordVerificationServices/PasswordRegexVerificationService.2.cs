namespace Dalreren.Sysanex.Common.Services.PasswordVerificationServices
{
    /// <summary>
    /// Create an instance of "checks" to check passwords against with the least amount of configuration
    /// This instance can then be reused or customized and changed to suit your needs
    /// </summary>
    public class PasswordRegexVerificationService : IPasswordVerificationService
    {
        /// <summary>
        /// The list is static, so every service instance shares it and anything passed to Add is
        /// checked by all instances from then on.
        /// </summary>
        private static readonly List<IPasswordVerification> checks = new List<IPasswordVerification>
        {
            new PasswordRegexVerification(@"[A-Z]{1,}", "Password should contain <min/> upper case letter(s)"),
            new PasswordRegexVerification(@"([a-z]){1,}", "Password should contain <min/> lower case letter(s)"),
            new PasswordRegexVerification(@"([0-9]){1,}", "Password should contain <min/> number(s)"),
            new PasswordRegexVerification(@"^.{8,128}$", "Password length should be <min/> to <max/> characters"),
            new PasswordRegexVerification(@"[!@#$%^&*()_+=\[{\]};:<>|./?,-]{1,}",
                "Password should contain <min/> special characters <special/>"),
        };

        /// <summary>
        /// Adds a check to list of checks to be done later
        /// </summary>
        public void Add(IPasswordVerification verification)
        {
            checks.Add(verification);
        }

        public IEnumerable<IPasswordVerification> GetAll()
        {
            return checks;
        }

        /// <summary>
        /// All checks run, with no early exit, so failures lists every rule the input broke.
        /// </summary>
        public bool IsValid(string input, out List<IPasswordVerification> failures)
        {
            failures = new List<IPasswordVerification>();
            foreach (IPasswordVerification check in checks)
            {
                if (!check.IsValid(input))
                {
                    failures.Add(check);
                }
            }
            return !(failures.Count > 0);
        }
    }

}
