namespace ValteMex.Orion.Common.Helpers
{
    /// <summary> A Windows account name split into the user name and its domain. </summary>
    public class WinUserName
    {
        public string UserName { get; set; }

        public string Domain { get; set; }
    }

    public static class WinUserNameHelper
    {
        /// <summary>
        /// Splits "DOMAIN\user" or "user@domain"; false for a name with no domain part or with an
        /// empty user name or domain.
        /// </summary>
        public static bool TryParse(string accountName, out WinUserName winUserName)
        {
            winUserName = null;
            if (string.IsNullOrEmpty(accountName))
                return false;

            int slash = accountName.IndexOf('\\');
            if (slash > 0 && slash < accountName.Length - 1)
            {
                winUserName = new WinUserName { Domain = accountName.Substring(0, slash), UserName = accountName.Substring(slash + 1) };
                return true;
            }

            int at = accountName.LastIndexOf('@');
            if (at > 0 && at < accountName.Length - 1)
            {
                winUserName = new WinUserName { UserName = accountName.Substring(0, at), Domain = accountName.Substring(at + 1) };
                return true;
            }

            return false;
        }
    }
}
