namespace MelmeNix.Application.Model
{
    /// <summary>
    /// The audit trail settings as the options dialog shows and stores them.
    /// </summary>
    public class AuditTrailModel
    {
        public bool IsEnableAuditTrailLogging { get; set; }

        public string AuditTrailLocation { get; set; }
    }
}
