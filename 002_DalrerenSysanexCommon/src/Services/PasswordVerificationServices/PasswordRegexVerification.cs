using System.Text.RegularExpressions;

namespace Dalreren.Sysanex.Common.Services.PasswordVerificationServices
{
    /// <summary>
    /// Represents a password verification rule based on a regular expression pattern.
    /// </summary>
    /// <remarks>This class encapsulates a regular expression pattern and an error message template, providing
    /// functionality to validate passwords against the defined rule.</remarks>
    public class PasswordRegexVerification : IPasswordVerification
    {
        /// <summary>
        /// The greedy .* makes the first match cover the last {n}, {n,}, {,m} or {n,m} group in the
        /// pattern, so earlier quantifiers are ignored.
        /// </summary>
        internal static Regex countRegex = new(@".*{([0-9]*)([,]([0-9]*))?}");
        /// <summary>
        /// minLen and maxLen only fill the &lt;min/&gt; and &lt;max/&gt; placeholders in the error
        /// text; validity is decided by Regex alone. Without a quantifier they stay 0 and
        /// int.MaxValue.
        /// </summary>
        private readonly int maxLen = int.MaxValue;

        private readonly int minLen;
        public Regex Regex { get; }
        public string Error { get; protected set; }
        public string ErrorTemplate { get; set; }
        public string Pattern { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordRegexVerification"/> class using the specified regular
        /// expression pattern and error message template.
        /// </summary>
        /// <param name="pattern">A regular expression pattern that defines the criteria for password verification. Cannot be null.</param>
        /// <param name="errorTemplate">A string template used to format error messages when the password does not match the specified pattern. Cannot be null.</param>
        public PasswordRegexVerification(string pattern, string errorTemplate)
        {
            var matches = countRegex.Matches(pattern);
            if (matches.Count > 0)
            {
                var firstGroupMin = matches[0].Groups[1].Value;
                var secondGroupComma = matches[0].Groups[2].Value;
                var thirdGroupMax = matches[0].Groups[3].Value;

                // For example, {3} gives 3 to 3, {8,} gives 8 to int.MaxValue, {,5} gives 0 to 5,
                // and {8,128} gives 8 to 128. A number outside int range makes int.Parse throw
                // OverflowException.
                if (firstGroupMin != "" && secondGroupComma == "" && thirdGroupMax == "")
                {
                    minLen = int.Parse(firstGroupMin);
                    maxLen = minLen;
                }
                else if (firstGroupMin != "" && secondGroupComma != "" && thirdGroupMax == "")
                {
                    minLen = int.Parse(firstGroupMin);
                }
                else if (firstGroupMin == "" && secondGroupComma != "" && thirdGroupMax != "")
                {
                    maxLen = int.Parse(thirdGroupMax);
                }
                else if (firstGroupMin != "" && secondGroupComma != "" && thirdGroupMax != "")
                {
                    minLen = int.Parse(firstGroupMin);
                    maxLen = int.Parse(thirdGroupMax);
                }
            }

            Pattern = pattern;
            Regex = new Regex(pattern);
            ErrorTemplate = errorTemplate;
        }

        /// <summary>
        /// Determines whether the specified password meets the defined regular expression verification criteria.
        /// </summary>
        /// <param name="password">The password string to validate. Cannot be null.</param>
        /// <returns>true if the password matches the verification pattern; otherwise, false. If the password is invalid, the Error property contains a message describing the failure.</returns>
        public bool IsValid(string password)
        {
            var result = true;

            // An unanchored pattern passes if it matches anywhere in the password. Error is
            // written only when the match fails.
            if (!Regex.IsMatch(password))
            {
                Error = ErrorTemplate
                    .Replace("<min/>", minLen.ToString())
                    .Replace("<max/>", maxLen.ToString())
                    .Replace("<pattern/>", Pattern);
                result = false;
            }

            return result;
        }
    }
}
