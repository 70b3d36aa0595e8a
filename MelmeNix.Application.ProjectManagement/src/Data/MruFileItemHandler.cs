/*
 * Declares two enums with no access modifier, so both are internal to this assembly.
 */
using System;
using Microsoft.Practices.Prism.Events;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.ProjectManagement.Actions;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Services;
using System.Windows;

namespace MelmeNix.Application.ProjectManagement.Data
{
   #region Enum fields

   enum ProjectConvertResult
   {
      Succeed,
      Failed,
      Canceled
   }

   enum SaveDialogResult
   {
      /// <summary>
      /// Being first, NotAsked has the value zero, so any SaveDialogResult field that is never
      /// assigned reads as NotAsked.
      /// </summary>
      NotAsked,
      Save,
      SaveAs,
      NotSave,
      Canceled
   }
   #endregion
}
