// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// The host application: its documents (and the files it can open), the shared parameter file setting,
// the ribbon it shows (kept here so UIControlledApplication and UIApplication see the same one), events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        private readonly Dictionary<string, Document> _files = new Dictionary<string, Document>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Test helper: a stand-in application (Revit 2024 by default).</summary>
        public Application()
        {
            Create = new Autodesk.Revit.Creation.Application();
        }

        public string VersionNumber { get; set; } = "2024";
        public double ShortCurveTolerance => Line.ShortCurveTolerance;
        public Autodesk.Revit.Creation.Application Create { get; }
        public string SharedParametersFilename { get; set; } = string.Empty;

        /// <summary>The ribbon of this session (tabs and their panels), shared by the UI objects.</summary>
        internal readonly Autodesk.Revit.UI.Ribbon Ribbon = new Autodesk.Revit.UI.Ribbon();

        internal void RemoveDocument(Document document) => DocumentClosing?.Invoke(this, new DocumentClosingEventArgs());

        /// <summary>Test helper: the document OpenDocumentFile and LoadFamily give for a path.</summary>
        public void RegisterDocument(string path, Document document) => _files[path ?? string.Empty] = document;

        internal Document FindRegisteredDocument(string path)
            => path is not null && _files.TryGetValue(path, out var d) ? d : null;

        /// <summary>The shared parameter file named by SharedParametersFilename; null when none is set or the
        /// file is missing; throws when the file is not in the shared parameter format.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename)) return null;
            return DefinitionFile.Read(SharedParametersFilename);
        }

        /// <summary>Opens a document: the one registered under the path (RegisterDocument), else the document
        /// an existing file holds (a family document for .rfa: Document.ReadFile). A missing file throws.</summary>
        public Document OpenDocumentFile(string fileName)
        {
            var document = FindRegisteredDocument(fileName);
            if (document is null)
            {
                if (!File.Exists(fileName)) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file does not exist: " + fileName);
                document = Document.ReadFile(this, fileName, string.Equals(Path.GetExtension(fileName), ".rfa", StringComparison.OrdinalIgnoreCase));
                _files[fileName] = document;
            }
            document.Reopen();
            return document;
        }

        public Document OpenDocumentFile(ModelPath modelPath, OpenOptions openOptions) => OpenDocumentFile(modelPath?.ToString());

        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized;
    }

    /// <summary>The application as an external application sees it during OnStartup.</summary>
    public partial class ControlledApplication
    {
        internal ControlledApplication(Application application) { Application = application; }
        internal Application Application { get; }

        public string VersionNumber => Application.VersionNumber;

        public event EventHandler<ApplicationInitializedEventArgs> ApplicationInitialized
        {
            add => Application.ApplicationInitialized += value;
            remove => Application.ApplicationInitialized -= value;
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal void Reopen()
        {
            IsValidObject = true;
            _unsaved = new List<Action>();
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public partial class ApplicationInitializedEventArgs : EventArgs { }

    public partial class DocumentClosingEventArgs : EventArgs { }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    /// <summary>Application.Create: makes category sets and bindings.</summary>
    public partial class Application
    {
        internal Application() { }
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
    }
}
