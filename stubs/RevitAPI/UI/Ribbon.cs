// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// The ribbon: tabs, panels and the items added to them, kept in order so a test (or the example host)
// can read back what an add-in built: RibbonPanel.GetItems() and RibbonPanel.Layout (items, stacks,
// separators and the slide-out mark in the order they were added).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    /// <summary>The ribbon of one session: tab names and their panels (held by the application).</summary>
    internal sealed class Ribbon
    {
        internal const string AddInsTab = "Add-Ins";
        private readonly List<string> _tabs = new List<string>();
        private readonly Dictionary<string, List<RibbonPanel>> _panels = new Dictionary<string, List<RibbonPanel>>();

        internal IReadOnlyList<string> TabNames => _tabs.ToList();

        internal void CreateTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("The tab name is empty.");
            if (_tabs.Contains(tabName) || tabName == AddInsTab)
                throw new Autodesk.Revit.Exceptions.ArgumentException("A tab named \"" + tabName + "\" already exists.");
            _tabs.Add(tabName);
            _panels[tabName] = new List<RibbonPanel>();
        }

        internal RibbonPanel CreatePanel(string tabName, string panelName)
        {
            if (tabName == AddInsTab && !_panels.ContainsKey(AddInsTab))
            {
                _tabs.Insert(0, AddInsTab);
                _panels[AddInsTab] = new List<RibbonPanel>();
            }
            if (!_panels.TryGetValue(tabName ?? string.Empty, out var panels))
                throw new Autodesk.Revit.Exceptions.ArgumentException("There is no tab named \"" + tabName + "\".");
            if (panels.Any(p => p.Name == panelName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The tab \"" + tabName + "\" already has a panel named \"" + panelName + "\".");
            var panel = new RibbonPanel(panelName);
            panels.Add(panel);
            return panel;
        }

        internal List<RibbonPanel> GetPanels(string tabName)
        {
            if (!_panels.TryGetValue(tabName ?? string.Empty, out var panels))
                throw new Autodesk.Revit.Exceptions.ArgumentException("There is no tab named \"" + tabName + "\".");
            return panels.ToList();
        }
    }

    public enum RibbonPanelEntryKind { Item, Stack, Separator, SlideOut }

    /// <summary>Stand-in read-back: one thing added to a panel, in order.</summary>
    public sealed partial class RibbonPanelEntry
    {
        internal RibbonPanelEntry(RibbonPanelEntryKind kind, IEnumerable<RibbonItem> items)
        {
            Kind = kind;
            Items = items.ToList();
        }

        public RibbonPanelEntryKind Kind { get; }
        public IReadOnlyList<RibbonItem> Items { get; }
    }

    public partial class RibbonPanel
    {
        private readonly List<RibbonPanelEntry> _layout = new List<RibbonPanelEntry>();
        private bool _inSlideOut;

        internal RibbonPanel(string name) { Name = name; }

        public string Name { get; }
        public IReadOnlyList<RibbonPanelEntry> Layout => _layout.ToList();

        public IList<RibbonItem> GetItems() => _layout.SelectMany(e => e.Items).ToList();

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            var item = Make(itemData);
            _layout.Add(new RibbonPanelEntry(RibbonPanelEntryKind.Item, new[] { item }));
            return item;
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2)
            => AddStack(new[] { item1, item2 });

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3)
            => AddStack(new[] { item1, item2, item3 });

        private IList<RibbonItem> AddStack(RibbonItemData[] datas)
        {
            var items = datas.Select(Make).ToList();
            _layout.Add(new RibbonPanelEntry(RibbonPanelEntryKind.Stack, items));
            return items;
        }

        public void AddSeparator() => _layout.Add(new RibbonPanelEntry(RibbonPanelEntryKind.Separator, Enumerable.Empty<RibbonItem>()));

        /// <summary>Items added after this go into the panel's slide-out; a panel has one slide-out.</summary>
        public void AddSlideOut()
        {
            if (_inSlideOut) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The panel already has a slide-out.");
            _inSlideOut = true;
            _layout.Add(new RibbonPanelEntry(RibbonPanelEntryKind.SlideOut, Enumerable.Empty<RibbonItem>()));
        }

        /// <summary>Names are unique within a panel; a name already used is refused.</summary>
        private RibbonItem Make(RibbonItemData data)
        {
            if (data is null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("itemData");
            if (GetItems().Any(i => i.Name == data.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The panel already has an item named \"" + data.Name + "\".");
            var item = data.CreateItem();
            item.IsInSlideOut = _inSlideOut;
            return item;
        }
    }

    public enum ContextualHelpType { None = 0, Url = 1, ChmFile = 2, ContextId = 3, HelpFile = 4 }

    public partial class ContextualHelp
    {
        /// <summary>
        /// The stub keeps neither argument, unlike the API's ContextualHelp, which holds the help
        /// type and the help path it is given.
        /// </summary>
        public ContextualHelp(ContextualHelpType helpType, string helpPath) { }
    }

    public enum RibbonItemType { PushButton, PulldownButton, SplitButton, ToggleButton, RadioButtonGroup, ComboBox, ComboBoxMember, TextBox }

    // ----- item data -----

    public abstract partial class RibbonItemData
    {
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string Text { get; set; }
        internal abstract RibbonItem CreateItem();

        internal void CopyTo(RibbonItem item)
        {
            item.Name = Name;
            item.ItemText = Text ?? Name;
        }
    }

    public abstract partial class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
    }

    public partial class PushButtonData : ButtonData
    {
        /// <summary>
        /// The assembly name is dropped in this stub; the API's PushButtonData keeps it as its
        /// AssemblyName.
        /// </summary>
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            ClassName = className;
        }

        public string ClassName { get; set; }

        internal override RibbonItem CreateItem()
        {
            var button = new PushButton();
            Fill(button);
            return button;
        }

        internal void Fill(PushButton button)
        {
            CopyTo(button);
            button.ClassName = ClassName;
        }
    }

    public partial class ToggleButtonData : PushButtonData
    {
        public ToggleButtonData(string name, string text, string assemblyName, string className) : base(name, text, assemblyName, className) { }

        internal override RibbonItem CreateItem()
        {
            var button = new ToggleButton();
            Fill(button);
            return button;
        }
    }

    public partial class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }

        internal override RibbonItem CreateItem()
        {
            var button = new PulldownButton();
            CopyTo(button);
            return button;
        }
    }

    public partial class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text) { }

        internal override RibbonItem CreateItem()
        {
            var button = new SplitButton();
            CopyTo(button);
            return button;
        }
    }

    public partial class RadioButtonGroupData : RibbonItemData
    {
        public RadioButtonGroupData(string name) : base(name) { }
        internal override RibbonItem CreateItem() { var g = new RadioButtonGroup(); CopyTo(g); return g; }
    }

    public partial class ComboBoxData : RibbonItemData
    {
        public ComboBoxData(string name) : base(name) { }
        internal override RibbonItem CreateItem() { var c = new ComboBox(); CopyTo(c); return c; }
    }

    public partial class ComboBoxMemberData : RibbonItemData
    {
        public ComboBoxMemberData(string name, string text) : base(name) { Text = text; }
        internal override RibbonItem CreateItem() { var m = new ComboBoxMember(); CopyTo(m); return m; }
    }

    public partial class TextBoxData : RibbonItemData
    {
        public TextBoxData(string name) : base(name) { }
        internal override RibbonItem CreateItem() { var t = new TextBox(); CopyTo(t); return t; }
    }

    // ----- items -----

    public abstract partial class RibbonItem
    {
        public string Name { get; internal set; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        /// <summary>The stand-in shows no help: the help given is not kept.</summary>
        public void SetContextualHelp(ContextualHelp contextualHelp) { }
        public abstract RibbonItemType ItemType { get; }

        /// <summary>Stand-in read-back: whether the item is in the slide-out.</summary>
        public bool IsInSlideOut { get; internal set; }
    }

    public abstract partial class RibbonButton : RibbonItem
    {
        // Held as object: a field of a WPF type would keep the class from loading under Mono (no PresentationCore).
        private object _largeImage;
        public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)_largeImage; set => _largeImage = value; }
    }

    public partial class PushButton : RibbonButton
    {
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        public override RibbonItemType ItemType => RibbonItemType.PushButton;
    }

    public partial class ToggleButton : PushButton
    {
        public override RibbonItemType ItemType => RibbonItemType.ToggleButton;
    }

    public partial class PulldownButton : RibbonButton
    {
        /// <summary>
        /// The button is made from the data and returned but not kept by the pulldown, and its name
        /// is not checked against the others, whereas the API adds it to the pulldown's items.
        /// </summary>
        public PushButton AddPushButton(PushButtonData buttonData)
        {
            if (buttonData is null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("buttonData");
            return (PushButton)buttonData.CreateItem();
        }

        /// <summary>
        /// Empty in this stub; the API puts a separator between the pulldown's buttons.
        /// </summary>
        public void AddSeparator() { }
        public override RibbonItemType ItemType => RibbonItemType.PulldownButton;
    }

    public partial class SplitButton : PulldownButton
    {
        public override RibbonItemType ItemType => RibbonItemType.SplitButton;
    }

    public partial class RadioButtonGroup : RibbonItem
    {
        /// <summary>
        /// The toggle button is made and returned but not kept in the group, unlike the API, where
        /// it joins the group's items.
        /// </summary>
        public ToggleButton AddItem(ToggleButtonData buttonData)
        {
            if (buttonData is null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("buttonData");
            return (ToggleButton)buttonData.CreateItem();
        }

        public override RibbonItemType ItemType => RibbonItemType.RadioButtonGroup;
    }

    public partial class ComboBox : RibbonItem
    {
        /// <summary>
        /// The member is made and returned but not kept in the combo box, unlike the API, which
        /// adds it to the box's items.
        /// </summary>
        public ComboBoxMember AddItem(ComboBoxMemberData memberData)
        {
            if (memberData is null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("memberData");
            return (ComboBoxMember)memberData.CreateItem();
        }

        /// <summary>
        /// Empty in this stub; the API adds a separator to the combo box's list.
        /// </summary>
        public void AddSeparator() { }
        public override RibbonItemType ItemType => RibbonItemType.ComboBox;
    }

    public partial class ComboBoxMember : RibbonItem
    {
        public override RibbonItemType ItemType => RibbonItemType.ComboBoxMember;
    }

    public partial class TextBox : RibbonItem
    {
        public override RibbonItemType ItemType => RibbonItemType.TextBox;
    }
}
