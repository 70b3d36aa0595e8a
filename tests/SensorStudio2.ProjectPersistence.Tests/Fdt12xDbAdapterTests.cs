/*
 * A record from a new table row is locked on a worker thread, then unlocked and locked again on
 * the test thread. Join makes the worker's result visible to the asserts.
 */
using System.Threading;
using MelmeNix.Runtime;
using SydaRio.FdtContainer.Fdt12xDbAdapter;
using Xunit;

namespace SensorStudio2.ProjectPersistence.Tests
{
    /// <summary>
    /// The FDT 1.2x project database (072): a record's write lock belongs to its lock id.
    /// </summary>
    public class Fdt12xDbAdapterTests
    {
        [Fact]
        public void ARecordLockedOnOneThreadIsUnlockedOnAnotherAndCanBeLockedAgain ()
        {
            var user = new UserInformation { UserName = "test", UserRole = UserRoleEnum.Engineer };
            var table = new ProjectRecordTable (() => { }, "Plant", true, false);
            var record = new DBRecordHelper ((DBRecordNode) table.NewRow ());
            UserInformation locker = null;
            bool locked = false;
            var worker = new Thread (() => locked = record.Lock (user, out locker));
            worker.Start ();
            worker.Join ();
            Assert.True (locked);

            // The unlock runs on the test thread, not the locking one, so the lock must not belong
            // to the thread.
            record.Unlock ();
            Assert.False (record.IsLocked);
            Assert.True (record.Lock (user, out locker));
        }
    }
}
