namespace Geocoding.Microsoft
{
    /// <summary>
    /// The authentication result code returned by Bing in the response.
    /// </summary>
    public enum AuthenticationResultCode
    {
        /// <summary>
        /// The authentication result code returned is `None`.
        /// </summary>
        None,

        /// <summary>
        /// The authentication result code returned is `NoCredentials`.
        /// </summary>
        NoCredentials,

        /// <summary>
        /// The authentication result code returned is `ValidCredentials`.
        /// </summary>
        ValidCredentials,

        /// <summary>
        /// The authentication result code returned is `InvalidCredentials`.
        /// </summary>
        InvalidCredentials,

        /// <summary>
        /// The authentication result code returned is `CredentialsExpired`.
        /// </summary>
        CredentialsExpired,

        /// <summary>
        /// The authentication result code returned is `NotAuthorized`.
        /// </summary>
        NotAuthorized
    }
}
