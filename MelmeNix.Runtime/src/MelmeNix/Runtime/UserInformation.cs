using System;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// Phase the user works in.
    /// </summary>
    public enum OperationPhaseEnum
    {
        Normal = 0,
        OnlineOperation,
    }

    /// <summary>
    /// The user working with a project, a record or a DTM.
    /// </summary>
    [Serializable]
    public class UserInformation
    {
        public string UserName { get; set; }

        public UserRoleEnum UserRole { get; set; }

        public OperationPhaseEnum OperationPhase { get; set; }

        public override string ToString ()
        {
            return this.UserName + " (" + this.UserRole + ")";
        }
    }
}
