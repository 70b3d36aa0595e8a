/*
 * Enums naming the object kinds and the insert, delete or update operations on them.
 */
using lorveZa.Model.Device;

namespace lorveZa.Model.Repository
{
    public enum ObjectType
    {
        Repository,
        DevicePackage,
        DeviceType,
        User
    };

    public enum OperationType
    {
        Insert,
        Delete,
        Update
    }
}
