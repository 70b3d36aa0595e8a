using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    /// <summary>
    /// Base class for all db record classes.
    /// </summary>
    internal class DBRecord2 : IDBRecord2
    {
        private readonly DBRecordEvents2 _events2;
        private UserInformation _userInformation;
        /// <summary>
        /// Constructor
        /// </summary>
        public DBRecord2()
        {
            _events2 = new DBRecordEvents2();
            _userInformation = null;
        }

        /// <summary>
        /// Gets event object of a record to subscribe.
        /// </summary>
        /// <value>The events.</value>
        public DBRecordEvents2 Events => _events2;

        /// <summary>
        /// Gets a value indicating whether this instance is locked.
        /// </summary>
        /// <returns>true if current record is locked by a user.</returns>
        public bool IsLocked => _userInformation != null;

        /// <summary>
        /// Locks the record, i.e. checks if no other user has already locked this record. If no other user has locked
        /// the record the record is marked as locked, the current LockState is set to UserInformation and the event
        /// <see cref="DBRecordEvents2.Locked"/> is triggered with no arguments. Otherwise the method returns false and the given parameter lockedByUser is used to store
        /// the user name of the user that locked this record.
        /// </summary>
        /// <param name="userInformation">The user information of the current user.</param>
        /// <param name="lockedByUser">The locking user information recived either from the DB or from other user.</param>
        /// <returns>
        /// True if this record was previously not locked. In that case this user was the first to lock the record (and
        /// other user connections are then informed through the LockRecordEvent on the OEM_Project, if this is a
        /// ProjectRecord). False if this record was already locked (in which case the current user Locks() have failed).
        /// </returns>
        public bool Lock(UserInformation userInformation, out UserInformation lockedByUser)
        {
            // The current holder is returned even on success, so the caller gets null after a
            // successful lock.
            lockedByUser = _userInformation;
            var retval = false;

            // Locking an already locked record fails even for the same user; it does not lock
            // again.
            if (!IsLocked)
            {
                _userInformation = userInformation;
                retval = true;
                // The Locked event fires only when the lock really changes hands.
                _events2.OnLocked(this, userInformation);
            }

            return retval;
        }

        /// <summary>
        /// Unlocks this record which allows other users to lock and edit the respective resource.
        /// </summary>
        /// <exception cref="UnlockRecordException">If project is not locked.</exception>
        public void Unlock()
        {
            if (!IsLocked)
            {
                // Unlocking a record that is not locked throws instead of being ignored, so
                // unbalanced Unlock calls show up.
                throw new UnlockRecordException(DbAdapterResource.UnlockRecordExceptionRecordNotLocked);
            }

            UserInformation previousLockState = _userInformation;
            // The lock is cleared before the event fires, so handlers already see the record as
            // unlocked.
            _userInformation = null;
            _events2.OnUnlocked(this, previousLockState);
        }

        /// <summary>
        /// Triggers the DataChanged event.
        /// </summary>
        /// <param name="changedData">The changed data.</param>
        /// <param name="changeInfo">The change information.</param>
        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            // The user passed on is the current lock holder, or null when the record is not
            // locked.
            _events2.OnDataChanged(this, _userInformation, changedData, changeInfo);
        }

        /// <summary>
        /// Raises the data changed event.
        /// </summary>
        protected void RaiseDataChangedEvent()
        {
            _events2.OnDataChanged(this, _userInformation, string.Empty, string.Empty);
        }
    }
}
