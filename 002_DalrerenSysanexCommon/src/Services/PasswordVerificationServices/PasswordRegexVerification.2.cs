using System.Text.RegularExpressions;

namespace Dalreren.Sysanex.Common.Services.PasswordVerificationServices
{
    /// <summary>
    /// Verifies passwords using regular expressions.
    /// </summary>
    public class PasswordRegexVerification : IPasswordVerification
    {
        /// <summary>
        /// Pattern used for verification.
        /// </summary>
        public Regex Regex { get; }

        /// <summary>
        /// Message built from the error template when verification fails.
        /// </summary>
        public string Error { get; protected set; }

        /// <summary>
        /// Messages template to be displayed if verification fails. Can conttain &lt;min/&gt;, &lt;max/&gt; or &lt;pattern/&gt; strings.
        /// </summary>
        public string ErrorTemplate { get; set; }

        /// <summary>
        ///  Pattern to build the regex
        /// </summary>
        public string Pattern { get; }

        private readonly int minLen = 0;
        private readonly int maxLen = int.MaxValue;

        /// <summary>
        /// Captures the first quantifier in a pattern: group 1 is the minimum, group 2 the comma
        /// and group 3 the maximum. The leading greedy .* makes it match the last quantifier that
        /// is followed by a closing brace.
        /// </summary>
        internal static Regex countRegex = new Regex(".*{([0-9]*)([,]([0-9]*))?}");

        /// <summary>
        /// Get's an instance of PasswordRegexVerification
        /// </summary>
        /// <param name="pattern">Pattern the input must match</param>
        /// <param name="errorTemplate">Text to be shown if check fails</param>
        public PasswordRegexVerification(string pattern, string errorTemplate)
        {
            // Minimum and maximum only feed the error text. "{3}" gives 3 to 3, "{8,}" gives 8 to
            // int.MaxValue, "{,5}" gives 0 to 5 and "{8,128}" gives 8 to 128; with no quantifier
            // the range stays 0 to int.MaxValue.
            MatchCollection matches = countRegex.Matches(pattern);
            if (matches.Count > 0)
            {
                string min = matches[0].Groups[1].Value;
                string comma = matches[0].Groups[2].Value;
                string max = matches[0].Groups[3].Value;
                if (min != "" && comma == "" && max == "")
                {
                    minLen = int.Parse(min);
                    maxLen = minLen;
                }
                else if (min != "" && comma != "" && max == "")
                {
                    minLen = int.Parse(min);
                }
                else if (min == "" && comma != "" && max != "")
                {
                    maxLen = int.Parse(max);
                }
                else if (min != "" && comma != "" && max != "")
                {
                    minLen = int.Parse(min);
                    maxLen = int.Parse(max);
                }
            }
            Pattern = pattern;
            Regex = new Regex(pattern);
            ErrorTemplate = errorTemplate;
        }

        /// <summary>
        /// Returns if matches or not
        /// </summary>
        /// <param name="password">Input to verify</param>
        public bool IsValid(string password)
        {
            var isValid = true;

            // Error is only written on failure and is not cleared on success, so it keeps the last
            // failure message.
            if (!Regex.IsMatch(password))
            {
                Error = ErrorTemplate.Replace("<min/>", minLen.ToString())
                    .Replace("<max/>", maxLen.ToString())
                    .Replace("<pattern/>", Pattern);
                isValid = false;
            }
            return isValid;
        }
    }
}
