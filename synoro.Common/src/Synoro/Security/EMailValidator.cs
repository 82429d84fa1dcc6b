using System.Text.RegularExpressions;

namespace Synoro.Security
{
    /// <summary>
    /// Checks the form of an e-mail address.
    /// </summary>
    public class EMailValidator
    {
        private static readonly Regex Address = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

        /// <summary>
        /// Whether the text is one address of the form name@domain.tld, without spaces.
        /// </summary>
        public bool IsValid(string email)
        {
            return email != null && Address.IsMatch(email);
        }
    }
}
