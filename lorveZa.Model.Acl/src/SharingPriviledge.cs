namespace lorveZa.Model.Acl
{
    /// <summary>
    /// Values are declared from no sharing up to unlimited sharing, so their integer order follows
    /// the amount of sharing allowed.
    /// </summary>
    public enum SharingPriviledge
    {
        /// <summary>
        /// This user has no sharing privilege
        /// </summary>
        NoSharing,

        /// <summary>
        /// This user has limited sharing privilege
        /// </summary>
        SharingWithLimit,

        /// <summary>
        /// This user has unlimited sharing privilege
        /// </summary>
        UnlimitShare
    }
}
