// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// FilteredElementCollector: filters a document's live elements (in id order) by class, category,
// type/instance and element filters.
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
        public FilteredElementCollector OfCategoryId(ElementId categoryId) => Where(e => e.Category is not null && e.Category.Id == categoryId);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => e is not ElementType);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesElement);
        public FilteredElementCollector Excluding(ICollection<ElementId> idsToExclude) => Where(e => !idsToExclude.Contains(e.Id));
        public FilteredElementCollector IntersectWith(FilteredElementCollector other)
        {
            var ids = new HashSet<ElementId>(other.ToElementIds());
            return Where(e => ids.Contains(e.Id));
        }
        public FilteredElementCollector UnionWith(FilteredElementCollector other)
        {
            var mine = new HashSet<ElementId>(ToElementIds());
            var theirs = new HashSet<ElementId>(other.ToElementIds());
            _filters.Clear();
            return Where(e => mine.Contains(e.Id) || theirs.Contains(e.Id));
        }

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
        public ElementId FirstElementId() => Query().FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => Query().Count();
        public FilteredElementIterator GetElementIterator() => new FilteredElementIterator(Query().ToList());

        public IEnumerator<Element> GetEnumerator() => Query().ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        public void Dispose() { }
    }

    public partial class FilteredElementIterator
    {
        private readonly IList<Element> _items;
        private int _index = -1;
        internal FilteredElementIterator(IList<Element> items) { _items = items; }
        public bool MoveNext() => ++_index < _items.Count;
        public void Reset() => _index = -1;
        public Element Current => _items[_index];
    }

    public abstract partial class ElementFilter
    {
        public bool Inverted { get; protected set; }
        internal bool PassesElement(Element element) => Matches(element) != Inverted;
        internal abstract bool Matches(Element element);
        public bool PassesFilter(Element element) => PassesElement(element);
    }

    public partial class ElementClassFilter : ElementFilter
    {
        private readonly Type _type;
        public ElementClassFilter(Type type) { _type = type; }
        public ElementClassFilter(Type type, bool inverted) { _type = type; Inverted = inverted; }
        internal override bool Matches(Element element) => _type.IsInstanceOfType(element);
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId _categoryId;
        public ElementCategoryFilter(BuiltInCategory category) { _categoryId = new ElementId(category); }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(category) { Inverted = inverted; }
        public ElementCategoryFilter(ElementId categoryId) { _categoryId = categoryId; }
        internal override bool Matches(Element element) => element.Category is not null && element.Category.Id == _categoryId;
    }

    public partial class ElementMulticategoryFilter : ElementFilter
    {
        private readonly List<ElementId> _ids;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { _ids = categories.Select(c => new ElementId(c)).ToList(); }
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted) : this(categories) { Inverted = inverted; }
        public ElementMulticategoryFilter(ICollection<ElementId> categoryIds) { _ids = categoryIds.ToList(); }
        internal override bool Matches(Element element) => element.Category is not null && _ids.Contains(element.Category.Id);
    }

    public partial class ElementIsElementTypeFilter : ElementFilter
    {
        public ElementIsElementTypeFilter() { }
        public ElementIsElementTypeFilter(bool inverted) { Inverted = inverted; }
        internal override bool Matches(Element element) => element is ElementType;
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> _filters;
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) { _filters = new List<ElementFilter> { filter1, filter2 }; }
        public LogicalOrFilter(IList<ElementFilter> filters) { _filters = filters.ToList(); }
        internal override bool Matches(Element element) => _filters.Any(f => f.PassesElement(element));
    }

    public partial class LogicalAndFilter : ElementFilter
    {
        private readonly List<ElementFilter> _filters;
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) { _filters = new List<ElementFilter> { filter1, filter2 }; }
        public LogicalAndFilter(IList<ElementFilter> filters) { _filters = filters.ToList(); }
        internal override bool Matches(Element element) => _filters.All(f => f.PassesElement(element));
    }
}
