/*
 * Checks that PathHelper creates the requested subfolder inside a folder named after the product,
 * and then deletes that product folder.
 */
using System;
using System.IO;
using MelmeNix.Application.FoundationObjects.Service;
using Xunit;

namespace SensorStudio2.Foundation.Tests
{
    public class PathHelperTests
    {
        [Fact]
        public void AppDataPathIsCreatedUnderTheProductFolder()
        {
            // A fresh GUID in the product name means the folder deleted whole in the finally block
            // belongs to this run alone.
            string product = "SensorStudio2.Tests." + Guid.NewGuid().ToString("N");

            string path = PathHelper.Instance.GetAppDataPath(product, "WindowLayouts");

            try
            {
                Assert.True(Directory.Exists(path));
                Assert.Equal("WindowLayouts", Path.GetFileName(path));
                Assert.Equal(product, Path.GetFileName(Path.GetDirectoryName(path)));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }
    }
}
