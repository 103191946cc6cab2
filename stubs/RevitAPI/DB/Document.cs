// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// A Document keeps its elements (id counter, lookup by id and unique id, delete), its categories,
// parameter bindings and an undo log that transactions and transaction groups roll back; a document
// opened from a file and closed without saving loses what was committed since. A family
// document saved with SaveAs keeps its category, parameters and types in the file (a text format of
// the stand-in's own), and loading or opening that file gives them back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document : IDisposable
    {
        private readonly Dictionary<long, Element> _elements = new Dictionary<long, Element>();
        private long _nextId = 1000;
        private readonly List<Action> _undo = new List<Action>();
        /// <summary>For a document OpenDocumentFile opened: the undo of what was committed since, which
        /// Close without saving runs.</summary>
        private List<Action> _unsaved;
        internal int OpenTransactions;
        internal int OpenGroups;
        private readonly Guid _episode = Guid.NewGuid();

        /// <summary>Test helper: an empty project document on a fresh stand-in application.</summary>
        public Document() : this(new Autodesk.Revit.ApplicationServices.Application()) { }

        /// <summary>Test helper: an empty document of the given application (a family document when
        /// isFamilyDocument is set; it then has a FamilyManager).</summary>
        public Document(Autodesk.Revit.ApplicationServices.Application application, string pathName = "", bool isFamilyDocument = false)
        {
            Application = application ?? new Autodesk.Revit.ApplicationServices.Application();
            PathName = pathName ?? string.Empty;
            IsFamilyDocument = isFamilyDocument;
            Settings = new Settings(this);
            ParameterBindings = new BindingMap(this);
            Create = new Autodesk.Revit.Creation.Document(this);
            if (isFamilyDocument) FamilyManager = new FamilyManager(this);
        }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        public Autodesk.Revit.Creation.Document Create { get; }
        public Settings Settings { get; }
        public BindingMap ParameterBindings { get; }
        public FamilyManager FamilyManager { get; }
        public bool IsFamilyDocument { get; }
        public string PathName { get; set; }
        public string Title => string.IsNullOrEmpty(PathName) ? "Project1" : Path.GetFileNameWithoutExtension(PathName);
        public bool IsValidObject { get; private set; } = true;
        /// <summary>For a family document opened by EditFamily: the family it was opened from.</summary>
        public Family OwnerFamily { get; internal set; }
        /// <summary>The category of the family a family document defines (that of the family it was opened from,
        /// or the one its file names).</summary>
        public Category FamilyCategory => OwnerFamily?.FamilyCategory ?? _savedCategory;
        private Category _savedCategory;

        /// <summary>True while a transaction is open on this document.</summary>
        public bool IsModifiable => OpenTransactions > 0;

        /// <summary>All live elements in id order (stand-in read-back).</summary>
        public IEnumerable<Element> Elements => _elements.Values.OrderBy(e => e.Id.Value).ToList();

        public Element GetElement(ElementId id)
        {
            if (id is null) return null;
            return _elements.TryGetValue(id.Value, out var e) ? e : null;
        }

        public Element GetElement(string uniqueId)
        {
            if (string.IsNullOrEmpty(uniqueId)) return null;
            return _elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        }

        /// <summary>Adds an element to the document and gives it its id (used by element constructors).</summary>
        internal void AddElement(Element element)
        {
            var id = new ElementId(_nextId++);
            element.AttachTo(this, id, _episode.ToString() + "-" + id.Value.ToString("x8"));
            _elements.Add(id.Value, element);
            Record(() => { _elements.Remove(id.Value); element.IsValidObject = false; });
            ParameterBindings.ApplyTo(element);
        }

        /// <summary>Deletes the element and whatever depends on it (types of a family, instances of a type,
        /// a shared parameter's bindings). Needs an open transaction.</summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            EnsureModifiable();
            var element = GetElement(elementId);
            if (element is null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document: " + elementId);
            var deleted = new List<ElementId>();
            DeleteCore(element, deleted);
            return deleted;
        }

        private void DeleteCore(Element element, List<ElementId> deleted)
        {
            if (!_elements.ContainsKey(element.Id.Value)) return;
            foreach (var dependent in element.GetDependents().ToList())
                DeleteCore(dependent, deleted);
            _elements.Remove(element.Id.Value);
            element.IsValidObject = false;
            Record(() => { _elements[element.Id.Value] = element; element.IsValidObject = true; });
            element.OnDeleted();
            deleted.Add(element.Id);
        }

        public void Regenerate() { }

        internal void EnsureModifiable()
        {
            if (!IsValidObject)
                throw new Autodesk.Revit.Exceptions.InvalidObjectException("The document is closed.");
            if (!IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException(
                    "Attempt to modify the model outside of transaction.");
        }

        internal void EnsureNotModifiable(string what)
        {
            if (IsModifiable)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException(what + " cannot be called while a transaction is open.");
        }

        // ----- undo log (transactions and groups) -----
        internal void Record(Action undo)
        {
            if (OpenTransactions > 0 || OpenGroups > 0) _undo.Add(undo);
        }

        internal int UndoMark => _undo.Count;

        internal void UndoTo(int mark)
        {
            for (int i = _undo.Count - 1; i >= mark; i--)
            {
                var action = _undo[i];
                _undo.RemoveAt(i);
                action();
            }
        }

        internal void ForgetUndoIfIdle()
        {
            if (OpenTransactions == 0 && OpenGroups == 0)
            {
                _unsaved?.AddRange(_undo);
                _undo.Clear();
            }
        }

        // ----- families -----

        /// <summary>Opens a family document for the family: its FamilyManager holds a copy of the family's
        /// parameters and types. Changes reach the project through LoadFamily.</summary>
        public Document EditFamily(Family loadedFamily)
        {
            if (loadedFamily is null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("loadedFamily");
            EnsureNotModifiable("EditFamily");
            var familyDocument = new Document(Application, loadedFamily.Name + ".rfa", true) { OwnerFamily = loadedFamily };
            foreach (var p in loadedFamily.FamilyParameters)
                familyDocument.FamilyManager.AddCopy(p);
            foreach (var symbolId in loadedFamily.GetFamilySymbolIds())
            {
                if (GetElement(symbolId) is FamilySymbol s) familyDocument.FamilyManager.AddTypeName(s.Name);
            }
            return familyDocument;
        }

        /// <summary>Loads this family document into a project: the family it was opened from (or the one of
        /// the same name) takes this document's parameters; its types and instances get the new ones.</summary>
        public Family LoadFamily(Document targetDocument, IFamilyLoadOptions familyLoadOptions)
        {
            if (!IsFamilyDocument) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Only a family document can be loaded.");
            if (targetDocument is null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("targetDocument");
            targetDocument.EnsureNotModifiable("LoadFamily");
            var name = OwnerFamily?.Name ?? Title;
            var family = OwnerFamily is not null && OwnerFamily.Document == targetDocument
                ? OwnerFamily
                : targetDocument.FindFamily(name);
            if (family is not null)
            {
                bool overwrite = true;
                if (familyLoadOptions is not null && !familyLoadOptions.OnFamilyFound(true, out overwrite))
                    return family;
            }
            return targetDocument.AcceptFamily(this, name, family);
        }

        internal Family FindFamily(string name)
            => _elements.Values.OfType<Family>().FirstOrDefault(f => f.Name == name);

        /// <summary>Takes a family document's parameters and types into this project (new family when
        /// none is given). Changes are recorded in a transaction of the stand-in's own.</summary>
        internal Family AcceptFamily(Document familyDocument, string name, Family family)
        {
            OpenTransactions++;
            try
            {
                if (family is null)
                {
                    family = new Family(this, name, familyDocument.FamilyCategory?.BuiltInCategory ?? BuiltInCategory.INVALID);
                }
                family.ReplaceParameters(familyDocument.FamilyManager.Parameters.Cast<FamilyParameter>());
                var typeNames = familyDocument.FamilyManager.TypeNames.ToList();
                if (!typeNames.Any() && !family.GetFamilySymbolIds().Any()) typeNames.Add(name);
                foreach (var typeName in typeNames)
                {
                    if (!family.Symbols.Any(s => s.Name == typeName)) new FamilySymbol(this, family, typeName);
                }
                family.RefreshParameters();
            }
            finally
            {
                OpenTransactions--;
                ForgetUndoIfIdle();
            }
            return family;
        }

        /// <summary>Loads a family file: a family document registered on the application under this path
        /// (Application.RegisterDocument), else what the file holds (ReadFile); a family is named after the file,
        /// and one saved with no type gets one type of the same name. Needs an open transaction.</summary>
        public bool LoadFamily(string filename, IFamilyLoadOptions familyLoadOptions, out Family family)
        {
            family = null;
            EnsureModifiable();
            var name = Path.GetFileNameWithoutExtension(filename);
            var source = Application.FindRegisteredDocument(filename);
            if (source is null && !File.Exists(filename)) return false;
            var existing = FindFamily(name);
            if (existing is not null)
            {
                bool overwrite = false;
                if (familyLoadOptions is null || !familyLoadOptions.OnFamilyFound(false, out overwrite))
                    return false;
            }
            family = AcceptFamily(source ?? ReadFile(Application, filename, true), name, existing);
            return true;
        }

        // ----- files -----

        private const string FileHeader = "Revit stand-in document: ";

        /// <summary>Writes the document to the file: a line naming it and, for a family document, its category
        /// (CATEGORY), parameters (PARAM: name, data type, instance, shared GUID, built-in parameter, group) and
        /// types (TYPE), tab-separated.</summary>
        public void SaveAs(string filepath, SaveAsOptions options)
        {
            if (File.Exists(filepath) && !(options?.OverwriteExistingFile ?? false))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The file already exists: " + filepath);
            var lines = new List<string> { FileHeader + Title };
            if (IsFamilyDocument)
            {
                lines.Add("CATEGORY\t" + (FamilyCategory?.BuiltInCategory ?? BuiltInCategory.INVALID));
                foreach (var p in FamilyManager.Parameters)
                {
                    var d = (InternalDefinition)p.Definition;
                    lines.Add(string.Join("\t", "PARAM", d.Name, d.GetDataType().TypeId, p.IsInstance,
                        d.SharedGuid?.ToString() ?? "", d.BuiltInParameter, d.Group.TypeId));
                }
                lines.AddRange(FamilyManager.TypeNames.Select(t => "TYPE\t" + t));
            }
            File.WriteAllLines(filepath, lines);
            PathName = filepath;
            _unsaved?.Clear();
        }

        /// <summary>A document of the file: for a family document, what SaveAs wrote to it (a file the stand-in
        /// did not write gives an empty family).</summary>
        internal static Document ReadFile(Autodesk.Revit.ApplicationServices.Application application, string path, bool isFamilyDocument)
        {
            var document = new Document(application, path, isFamilyDocument);
            if (!isFamilyDocument) return document;
            foreach (var cells in File.ReadAllLines(path).Select(l => l.Split('\t')))
            {
                if (cells[0] == "CATEGORY")
                    document._savedCategory = document.Settings.Categories.get_Item((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), cells[1]));
                else if (cells[0] == "TYPE")
                    document.FamilyManager.AddTypeName(cells[1]);
                else if (cells[0] == "PARAM")
                {
                    var spec = new ForgeTypeId(cells[2]);
                    var definition = cells[4].Length > 0
                        ? new InternalDefinition(cells[1], spec, Guid.Parse(cells[4]), ElementId.InvalidElementId)
                        : new InternalDefinition(cells[1], spec, (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), cells[5]));
                    definition.Group = new ForgeTypeId(cells[6]);
                    document.FamilyManager.AddCopy(new FamilyParameter(definition, bool.Parse(cells[3])));
                }
            }
            return document;
        }

        /// <summary>Closes the document. Without saveModified, what was committed since OpenDocumentFile
        /// opened it is undone: its file keeps what it held.</summary>
        public bool Close(bool saveModified)
        {
            if (!saveModified && _unsaved is not null)
            {
                for (int i = _unsaved.Count - 1; i >= 0; i--) _unsaved[i]();
            }
            _unsaved = null;
            IsValidObject = false;
            Application.RemoveDocument(this);
            return true;
        }

        public void Dispose() { }

        public override string ToString() => Title;
    }

    public partial class SaveAsOptions
    {
        public bool OverwriteExistingFile { get; set; }
        public int MaximumBackups { get; set; } = 20;
    }

    public partial class OpenOptions
    {
        public bool Audit { get; set; }
    }

    /// <summary>A path to a model file.</summary>
    public partial class ModelPath
    {
        protected ModelPath(string path) { Path = path; }
        internal string Path { get; }
        public override string ToString() => Path;
    }

    public partial class FilePath : ModelPath
    {
        public FilePath(string path) : base(path) { }
    }

    /// <summary>The document's settings: its categories.</summary>
    public partial class Settings
    {
        internal Settings(Document document) { Categories = new Categories(document); }
        public Categories Categories { get; }
    }

    /// <summary>The categories of a document; a category is made the first time it is asked for.</summary>
    public partial class Categories : IEnumerable<Category>
    {
        private readonly Document _document;
        private readonly Dictionary<BuiltInCategory, Category> _categories = new Dictionary<BuiltInCategory, Category>();

        internal Categories(Document document) { _document = document; }

        public Category get_Item(BuiltInCategory categoryId)
        {
            if (categoryId == BuiltInCategory.INVALID) return null;
            if (!_categories.TryGetValue(categoryId, out var category))
            {
                var name = categoryId.ToString();
                if (name.StartsWith("OST_")) name = name.Substring(4);
                category = new Category(categoryId, name);
                _categories.Add(categoryId, category);
            }
            return category;
        }

        public IEnumerator<Category> GetEnumerator() => _categories.Values.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
