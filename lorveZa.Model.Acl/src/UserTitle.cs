namespace lorveZa.Model.Acl
{
    /// <summary>
    /// Enumaration for user title
    /// </summary>
    public enum UserTitle
    {
        /// <summary>
        ///  Male user title
        /// </summary>
        Mr,
        /// <summary>
        /// Female user title
        /// </summary>
        Mrs
    };
}
