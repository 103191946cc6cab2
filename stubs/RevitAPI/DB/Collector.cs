// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// FilteredElementCollector: filters a document's live elements (in id order) by class, category,
// type/instance.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable
    {
        private readonly Document _document;
        private readonly List<Func<Element, bool>> _filters = new List<Func<Element, bool>>();
        private readonly ICollection<ElementId> _ids;

        public FilteredElementCollector(Document document) { _document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document"); }

        /// <summary>The stand-in keeps no view contents: a view collector sees the elements owned by the view
        /// or by no view.</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            _filters.Add(e => e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId);
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds) : this(document)
        {
            _ids = elementIds?.ToList() ?? new List<ElementId>();
        }

        private FilteredElementCollector Where(Func<Element, bool> filter)
        {
            _filters.Add(filter);
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category?.BuiltInCategory == category);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => e is not ElementType);

        private IEnumerable<Element> Query()
        {
            IEnumerable<Element> source = _document.Elements;
            if (_ids is not null) source = source.Where(e => _ids.Contains(e.Id));
            var filters = _filters.ToList();
            return source.Where(e => filters.All(f => f(e)));
        }

        public IList<Element> ToElements() => Query().ToList();
        public ICollection<ElementId> ToElementIds() => Query().Select(e => e.Id).ToList();
        public Element FirstElement() => Query().FirstOrDefault();

        public IEnumerator<Element> GetEnumerator() => Query().ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }
}
