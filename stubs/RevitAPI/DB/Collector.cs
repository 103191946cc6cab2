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

        public FilteredElementCollector(Document document) { _document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document"); }

        private FilteredElementCollector Where(Func<Element, bool> filter)
        {
            _filters.Add(filter);
            return this;
        }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.Category?.BuiltInCategory == category);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => e is not ElementType);

        /// <summary>
        /// With no filter added, this stub gives every element of the document, unlike Revit, which
        /// throws when a collector without any filter is iterated or its elements extracted.
        /// </summary>
        private IEnumerable<Element> Query()
        {
            var filters = _filters.ToList();
            return _document.Elements.Where(e => filters.All(f => f(e)));
        }

        public IList<Element> ToElements() => Query().ToList();
        public ICollection<ElementId> ToElementIds() => Query().Select(e => e.Id).ToList();
        public Element FirstElement() => Query().FirstOrDefault();

        public IEnumerator<Element> GetEnumerator() => Query().ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }
}
