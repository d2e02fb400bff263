namespace com.ibm.team.process.ui.authentication {

    /// <summary>
    /// Identifies the state reported by the repository connection page.
    /// </summary>
    public enum RepositoryConnectionPageErrorID : int {
        /// <summary>
        /// ERROR_NONE is the only value the page handlers treat as no error; the numbers are
        /// explicit, so existing ones should not be reused.
        /// </summary>
        ERROR_NONE = 0,
        REPSITORY_EXISTS = 1,
        INVALID_URI = 2,
        INVALID_USER = 3,
        INVALID_HOST_PART = 4,
        INVALID_TIMEOUT = 5,
        NO_REALM_OR_KDC = 6,
        INVALID_KERBEROS_FILE_PATH = 7,
        KERBEROS_CONFIG_CHANGE_RESTART_REQUIRED = 8,
    }
}
