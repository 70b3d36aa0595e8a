namespace lorveZa.Model.Acl
{
    /// <summary>
    /// The account type of a user
    /// </summary>
    public enum LicenseLevel
    {
        /// <summary>
        /// Free account
        /// </summary>
        Free,
        
        /// <summary>
        /// The user can only upload a project
        /// </summary>
        Project,

        /// <summary>
        /// The user has an account managed by his company having paid for it
        /// </summary>
        Company
    };
}
