/*
 * Each On... method raises its event with the arguments it was given: the event field is copied to
 * a local first, so a handler removed on another thread between the test and the call cannot leave
 * a null delegate, and with no subscribers the call does nothing. Locked and Unlocked share one
 * handler type.
 */
namespace MelmeNix.Runtime.BackwardCompatible.DbAdapter2x
{
	/// <summary>
	/// Events of an FDT 2.x database record: locked, unlocked, data changed.
	/// </summary>
	public class DBRecordEvents
	{
		public delegate void LockEventHandler(object sender, UserInformation userInformation);

		public delegate void DataChangedEventHandler(object sender, UserInformation userInformation, string changedData, string changeInfo);

		public event LockEventHandler Locked;

		public event LockEventHandler Unlocked;

		public event DataChangedEventHandler DataChanged;

		public void OnLocked(object sender, UserInformation userInformation)
		{
			LockEventHandler handler = Locked;
			if (handler != null)
			{
				handler(sender, userInformation);
			}
		}

		public void OnUnlocked(object sender, UserInformation userInformation)
		{
			LockEventHandler handler = Unlocked;
			if (handler != null)
			{
				handler(sender, userInformation);
			}
		}

		public void OnDataChanged(object sender, UserInformation userInformation, string changedData, string changeInfo)
		{
			DataChangedEventHandler handler = DataChanged;
			if (handler != null)
			{
				handler(sender, userInformation, changedData, changeInfo);
			}
		}
	}
}
