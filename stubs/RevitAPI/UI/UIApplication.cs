// Part of the plain stand-in for the Revit API (the host program's assemblies), not the real API.
// The UI side of the host: external command/application interfaces, UIApplication, UIDocument,
// selection and the command data a command gets. Test helpers: `new UIApplication(app)`,
// `uiApp.ActiveUIDocument = new UIDocument(doc)`, `new ExternalCommandData(uiApp)`,
// `new UIControlledApplication()`.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public partial class ExternalCommandData
    {
        /// <summary>Test helper: the data a command gets when its button is pressed.</summary>
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; set; }
    }

    public partial class UIApplication
    {
        /// <summary>Wraps the application; the ribbon is the application's, shared with UIControlledApplication.</summary>
        public UIApplication(Autodesk.Revit.ApplicationServices.Application application)
        {
            Application = application ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("application");
        }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        /// <summary>Test helper: the active document (null when no document is open).</summary>
        public UIDocument ActiveUIDocument { get; set; }
        public IntPtr MainWindowHandle { get; set; } = IntPtr.Zero;

        public List<RibbonPanel> GetRibbonPanels(string tabName) => Application.Ribbon.GetPanels(tabName);
    }

    /// <summary>What an external application gets in OnStartup: the ribbon to build and the application's events.</summary>
    public partial class UIControlledApplication
    {
        private readonly Autodesk.Revit.ApplicationServices.Application _application;

        /// <summary>Test helper (the example host uses it too): on a fresh stand-in application.</summary>
        public UIControlledApplication()
        {
            _application = new Autodesk.Revit.ApplicationServices.Application();
            ControlledApplication = new Autodesk.Revit.ApplicationServices.ControlledApplication(_application);
        }

        public Autodesk.Revit.ApplicationServices.ControlledApplication ControlledApplication { get; }
        public IntPtr MainWindowHandle { get; set; } = IntPtr.Zero;

        /// <summary>A tab name already used (or a built-in tab's) is refused with an ArgumentException.</summary>
        public void CreateRibbonTab(string tabName) => _application.Ribbon.CreateTab(tabName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName) => _application.Ribbon.CreatePanel(tabName, panelName);
        public List<RibbonPanel> GetRibbonPanels(string tabName) => _application.Ribbon.GetPanels(tabName);

        /// <summary>Stand-in read-back: the tabs created, in order (the Add-Ins tab first when used).</summary>
        public IReadOnlyList<string> RibbonTabs => _application.Ribbon.TabNames;

        public event EventHandler<Autodesk.Revit.UI.Events.ApplicationClosingEventArgs> ApplicationClosing;
    }

    public partial class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("document");
        }

        public Document Document { get; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>The namespace 001 imports (an imported namespace needs one type).</summary>
    public partial class Selection { }
}

namespace Autodesk.Revit.UI.Events
{
    public partial class ApplicationClosingEventArgs : EventArgs
    {
    }
}
