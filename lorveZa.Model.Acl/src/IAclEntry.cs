/*
 * A read-only view of an entry's holder and granted right.
 */
namespace lorveZa.Model.Acl
{
    public interface IAclEntry
    {
        AccessHolder AccessHolder { get; }

        UserRight UserRight { get; }
    }
}
