/*
 * Builds Revit documents for the import tests. The helpers add spaces on a level, bind named
 * shared-parameter definitions to the MEP space category, run actions inside a committed
 * transaction, and write shared parameter files.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using PeldaTo;
using System;
using System.IO;
using System.Linq;

namespace PeldaTo.Tests
{
    /// <summary>Stand-in documents with spaces and shared parameters bound to them.</summary>
    internal static class Revit
    {
        /// <summary>
        /// The tests' output folder, found from the assembly that holds CsvUtility.
        /// </summary>
        public static string AssemblyDirectory => Path.GetDirectoryName(typeof(CsvUtility).Assembly.Location);

        public static string ShippedSharedParameterFile => Path.Combine(AssemblyDirectory, "Resources", "BelnedexSharedParameters.txt");

        /// <summary>
        /// Reuses the document's first level and creates 1F at elevation 0 only when none exists,
        /// so several spaces share one level.
        /// </summary>
        public static Space AddSpace(Document doc, string number, string name)
            => new Space(doc, doc.Elements.OfType<Level>().FirstOrDefault() ?? new Level(doc, "1F", 0), number, name);

        /// <summary>Binds the named definitions of a shared parameter file to the spaces.</summary>
        public static void Bind(Document doc, string sharedParameterFile, params string[] names)
        {
            doc.Application.SharedParametersFilename = sharedParameterFile;
            // Flattens all groups' definitions; Single throws if a requested name is missing or
            // appears twice.
            var definitions = doc.Application.OpenSharedParameterFile().Groups.SelectMany(g => g.Definitions).ToList();
            InTransaction(doc, () =>
            {
                foreach (var name in names)
                {
                    var categories = new CategorySet();
                    categories.Insert(doc.Settings.Categories.get_Item(BuiltInCategory.OST_MEPSpaces));
                    // Each name gets its own category set holding only the MEP spaces category,
                    // bound as an instance binding.
                    doc.ParameterBindings.Insert(definitions.Single(d => d.Name == name), new InstanceBinding(categories), GroupTypeId.Data);
                }
            });
        }

        /// <summary>
        /// If the action throws, Commit is skipped and the transaction is only disposed.
        /// </summary>
        public static void InTransaction(Document doc, Action action)
        {
            using (var transaction = new Transaction(doc, "test"))
            {
                transaction.Start();
                action();
                transaction.Commit();
            }
        }

        /// <summary>
        /// Writes shared.txt in the tab-separated shared parameter format with one group, ID 1.
        /// Each tuple becomes one PARAM line in group 1, visible and user-modifiable. An existing
        /// shared.txt in the folder is overwritten.
        /// </summary>
        public static string WriteSharedParameterFile(string directory, params (Guid Guid, string Name, string DataType)[] parameters)
        {
            var path = Path.Combine(directory, "shared.txt");
            File.WriteAllLines(path, new[]
            {
                "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME", "GROUP\t1\tOld",
                "*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE",
            }.Concat(parameters.Select(p => $"PARAM\t{p.Guid}\t{p.Name}\t{p.DataType}\t\t1\t1\t\t1")));
            return path;
        }
    }
}
