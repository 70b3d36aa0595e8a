/*
 * Copies one project through IDBAdapter2 into a new project of the target adapter. Initialize must
 * run first to set the target and new name; BeginConvertFdt2DbAdapter then runs Convert on a task,
 * and EndConvert waits for it and returns its result. Convert copies the project's data, then each
 * DTM record, then each topology node, locking each target record around its writes and reporting
 * progress after every record. CancelConvert sets a flag that Convert checks before each record.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fdt;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// Copies a project of an FDT 2 project database into the adapter given to <see cref="Initialize"/>, under the new
	/// project name: the project's, its DTMs' (with their instance data) and its topology nodes' engineering data and
	/// custom attributes.
	/// </summary>
	public class DbAdapterConverter : IDbAdapterConverter
	{
		/// <summary>
		/// One fixed administrator identity opens the source project and locks every target record.
		/// </summary>
		private readonly UserInformation converterUser = new UserInformation { UserName = "DbAdapterConverter", UserRole = UserRoleEnum.Administrator };
		private string newProjectName;
		private IDBAdapter2 targetDbAdapter;
		/// <summary>
		/// Set by CancelConvert and never reset, so after a cancel every later conversion by this
		/// instance returns false.
		/// </summary>
		private bool cancelled;

		public DbAdapterConverter(TypeBindingPolicy bindingPolicy)
		{
			this.BindingPolicy = bindingPolicy;
		}

		public TypeBindingPolicy BindingPolicy
		{
			get;
			private set;
		}

		public void Initialize(string newProjectName, IDBAdapter2 fdt3DbAdapter)
		{
			this.newProjectName = newProjectName;
			this.targetDbAdapter = fdt3DbAdapter;
		}

		/// <summary>
		/// The FDT 1.2x project file is read by its own adapter, which is not in this build.
		/// </summary>
		public IAsyncResult BeginConvertFdt1DbAdapter(string projectDatabaseFile, IDBAdapter fdt1DbAdapter, ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			throw new NotSupportedException("The FDT 1.2x project file adapter is not in this build.");
		}

		/// <summary>
		/// Converts the first project of the database: the target holds one project.
		/// </summary>
		public IAsyncResult BeginConvertFdt2DbAdapter(IReadOnlyList<string> projectNamesInDatabase, IDBAdapter2 fdt2DbAdapter, ProgressCallback progress, AsyncCallback callback, object asyncState)
		{
			if (this.targetDbAdapter == null)
			{
				throw new InvalidOperationException("Initialize the converter first.");
			}

			// asyncState goes to the Task constructor, so the returned task's AsyncState is the
			// caller's state, and Convert gets it too for the progress reports.
			var task = new Task<bool>(state => this.Convert(projectNamesInDatabase, fdt2DbAdapter, progress, state), asyncState);
			if (callback != null)
			{
				// With default options the continuation runs however the task ends, faulted
				// included, and the callback receives the task itself as its IAsyncResult.
				task.ContinueWith(done => callback(done));
			}
			task.Start();
			return task;
		}

		public void CancelConvert(IAsyncResult asyncResult)
		{
			// The asyncResult is not read; the flag stops whatever conversion this instance is
			// running.
			this.cancelled = true;
		}

		public bool EndConvert(IAsyncResult asyncResult)
		{
			var task = (Task<bool>)asyncResult;
			try
			{
				// Result blocks until Convert ends; an exception from Convert arrives wrapped in
				// AggregateException, and its inner exception is thrown so callers see the
				// adapter's own error type.
				return task.Result;
			}
			catch (AggregateException exception)
			{
				throw exception.InnerException;
			}
		}

		private bool Convert(IReadOnlyList<string> projectNames, IDBAdapter2 source, ProgressCallback progress, object state)
		{
			// A null or empty list, or a cancel before the task starts, ends the run before the
			// source is opened.
			if (projectNames == null || projectNames.Count == 0 || this.cancelled)
			{
				return false;
			}

			UserInformation[] competitiveUsers;
			// Only the first name is converted; the competing users are not used.
			IProjectRecord2 from = source.GetProjectRecord(projectNames[0], this.converterUser, DataAccessModeEnum.Read, out competitiveUsers);
			if (from == null)
			{
				return false;
			}

			UserInformation lockedByUser;
			IProjectRecord2 to = this.targetDbAdapter.CreateNewProjectRecord(this.newProjectName, this.converterUser);
			to.Lock(this.converterUser, out lockedByUser);
			try
			{
				to.SaveEngineeringData(from.LoadEngineeringData());
				to.SaveCustomAttributes(from.LoadCustomAttributes());
				int total = from.DTMTable.Count() + from.TopologyTable.Count();
				int done = 0;
				for (int index = 0; index < from.DTMTable.Count(); index++)
				{
					if (this.cancelled)
					{
						// Returning inside try still runs the finally block, so the project record
						// is unlocked and both records are disposed.
						return false;
					}
					CopyDtm(from.DTMTable[index], to.DTMTable.Add(from.DTMTable[index].DTMID));
					Report(progress, ++done, total, state);
				}
				for (int index = 0; index < from.TopologyTable.Count(); index++)
				{
					if (this.cancelled)
					{
						return false;
					}
					ITopologyRecord2 node = from.TopologyTable[index];
					// The node copy keeps the source NodeID, as DTM copies keep their DTMID, and
					// is locked only around its two writes.
					ITopologyRecord2 copy = to.TopologyTable.Add(node.NodeID);
					copy.Lock(this.converterUser, out lockedByUser);
					copy.SaveEngineeringData(node.LoadEngineeringData());
					copy.SaveCustomAttributes(node.LoadCustomAttributes());
					copy.Unlock();
					Report(progress, ++done, total, state);
				}
				return true;
			}
			finally
			{
				// Runs on success, cancel and exception alike; the project lock is released before
				// the records are disposed.
				to.Unlock();
				to.Dispose();
				from.Dispose();
			}
		}

		private void CopyDtm(IDTMRecord2 from, IDTMRecord2 to)
		{
			UserInformation lockedByUser;
			to.Lock(this.converterUser, out lockedByUser);
			to.SaveEngineeringData(from.LoadEngineeringData());
			to.SaveCustomAttributes(from.LoadCustomAttributes());
			// The format is copied before any instance record is added, and each record then gets
			// the source key, descriptor and data.
			to.InstanceData.FormatId = from.InstanceData.FormatId;
			for (int index = 0; index < from.InstanceData.Count(); index++)
			{
				IDTMInstanceDataRecord data = from.InstanceData[index];
				IDTMInstanceDataRecord copy = to.InstanceData.Add(data.Key);
				copy.Descriptor = data.Descriptor;
				copy.WriteData(data.ReadData());
			}
			to.Unlock();
		}

		private static void Report(ProgressCallback progress, int done, int total, object state)
		{
			if (progress != null)
			{
				// Integer division rounds down: with total 3, done 1, 2 and 3 give 33, 66 and 100.
				// Report is called only after a record is copied, so total is at least 1 here.
				progress(new ProgressInfo { PercentComplete = done * 100 / total }, state);
			}
		}
	}
}
