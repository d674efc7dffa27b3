namespace ValteMex.PelvaRen.WebAccess.Data {
    /// <summary>
    /// Error codes of the user, user group and highlight calls.
    /// </summary>
    public static class app_core_enum {
        public enum ERR_CODES : uint {
            ERR_CORENOTINIT = 1,
            ERR_HIGHNOVALUE = 23,
            ERR_HIGHNOIDEXIST = 24,
            ERROR_HIGHEMPTYUPDATE = 25,
            ERROR_HIGHINIT_FAILED = 26,
            ERROR_HIGHEMPTYDEFAULT = 27,
            ERR_USERNOVALUE = 55,
            ERR_USERNOIDEXIST = 56,
            ERROR_PASSWORD_NOT_UNIQUE = 57,
            ERROR_NO_USER_GROUPS_FOUND = 58,
        }
    }
}
