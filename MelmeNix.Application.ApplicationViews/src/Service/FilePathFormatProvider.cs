/*
 * Shortens file paths for display by putting a special-folder name in place of that folder's
 * location. It also decides whether a path label should be hidden when a name is itself a
 * special-folder name.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
   using System;
   using System.ComponentModel.Composition;
   using System.IO;
   using System.Linq;
   using System.Windows;

   using MelmeNix.Application.ApplicationViews.ServiceInterface;

   [Export(typeof(IFilePathFormatProvider))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class FilePathFormatProvider : IFilePathFormatProvider
   {
      public string GetFormattedFilePath(string filePath)
      {
         var fileToBeOpenedFileInfo = new FileInfo(filePath);

         // Values are tried in enum order, and the first folder whose path prefixes the file's
         // full path wins.
         foreach (Environment.SpecialFolder item in Enum.GetValues(typeof(Environment.SpecialFolder)))
         {
            var path = Environment.GetFolderPath(item);
            
            // Folders that do not exist on this machine resolve to an empty string and are
            // skipped.
            if(string.IsNullOrEmpty(path))
            {
               continue;
            }
            var specialFolderPathInfo = new FileInfo(path);

            var specialFolderPath = specialFolderPathInfo.FullName;
            if (fileToBeOpenedFileInfo.FullName.StartsWith(specialFolderPath, StringComparison.OrdinalIgnoreCase))
            {
               return fileToBeOpenedFileInfo.FullName.Replace(specialFolderPath, item.ToString());
            }
         }

         // When no folder matches, the input is returned as given, not as its normalized full
         // path.
         return filePath;
      }

      public Visibility GetFolderPathVisibility(string fileName)
      {
          // Every enum value is compared; a name equal to any of them collapses the path.
          return Enum.GetValues(typeof(Environment.SpecialFolder))
                        .Cast<Environment.SpecialFolder>()
                        .Any(item => string.Equals(fileName, item.ToString()))
                        ? Visibility.Collapsed : Visibility.Visible;
      }

   }
}
