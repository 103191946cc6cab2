using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using SyraNex.PrivateFeatures;
using Xunit;

namespace SyraNex.Support.Tests
{
    public class UpdateFamiliesTests
    {
        [Fact]
        public void UpdateResavesEveryFamilyFileOfTheFolder()
        {
            // A fresh GUID in the name keeps each run's folder separate from earlier runs and
            // other tests.
            string folder = Path.Combine(Path.GetTempPath(), "SyraNexUpdateFamilies" + Guid.NewGuid().ToString("N"));
            string[] families = { Path.Combine(folder, "a.rfa"), Path.Combine(folder, "sub", "b.rfa") };
            string other = Path.Combine(folder, "notes.txt");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            var old = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            foreach (var path in families.Append(other))
            {
                File.WriteAllText(path, "old");
                File.SetLastWriteTimeUtc(path, old);
            }
            try
            {
                var project = new Document(new Autodesk.Revit.ApplicationServices.Application(), "project.rvt");

                // Update is private: Execute reaches it only after a folder dialog and a MessageBox (WPF enums, which Mono lacks).
                typeof(UpdateFamiliesCommand).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new UpdateFamiliesCommand(), new object[] { project, folder });

                Assert.All(families, path => Assert.True(File.GetLastWriteTimeUtc(path) > old, path));
                Assert.Equal(old, File.GetLastWriteTimeUtc(other));
                // Still three files, so Update only saved the existing files and left no new ones
                // in the folder.
                Assert.Equal(3, Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
