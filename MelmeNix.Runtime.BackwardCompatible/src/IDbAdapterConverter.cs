/*
 * Contract for a converter that moves an older FDT database into the database behind IDBAdapter2,
 * using the Begin/End asynchronous pattern.
 */
using System;
using System.Collections.Generic;
using Fdt;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// This defines the required member functions an engineering data converter must support.
	/// </summary>
	public interface IDbAdapterConverter
	{
		TypeBindingPolicy BindingPolicy
		{
			get;
		}

		/// <summary>
		/// Supplies the new project name and the target adapter that the conversion writes into.
		/// </summary>
		void Initialize(string newProjectName, IDBAdapter2 fdt3DbAdapter);

		IAsyncResult BeginConvertFdt1DbAdapter(string projectDatabaseFile, IDBAdapter fdt1DbAdapter, ProgressCallback progress, AsyncCallback callback, object asyncState);

		IAsyncResult BeginConvertFdt2DbAdapter(IReadOnlyList<string> projectNamesInDatabase, IDBAdapter2 fdt2DbAdapter, ProgressCallback progress, AsyncCallback callback, object asyncState);

		/// <summary>
		/// Each IAsyncResult returned by a Begin method is the handle passed here or to EndConvert.
		/// </summary>
		void CancelConvert(IAsyncResult asyncResult);

		bool EndConvert(IAsyncResult asyncResult);
	}
}
