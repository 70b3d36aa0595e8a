/*
 * Rights are distinct byte bits, so Read | Write yields 3.
 */
namespace lorveZa.Model.Acl
{
    public enum UserRight : byte
    {
        None = 0,

        Read = 1,
        Write = 2,
        Share = 4
    }
}
