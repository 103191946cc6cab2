// RevitHost: does Revit's part for the SyraNex add-in, and no more. It reads the .addin manifest,
// loads the assembly it names, calls OnStartup on a stand-in UIControlledApplication, prints the
// ribbon that was built, and runs the command named on the command line through
// IsCommandAvailable and Execute.
//
//   mono examples/RevitHost/bin/Debug/RevitHost.exe [command] [path/to/SyraNex.addin]
//
// Under Mono, WPF (PresentationCore/PresentationFramework) is missing: where the add-in reaches it,
// the host prints what was built up to there and the error, then goes on with the command.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string hostDir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            string commandName = args.Length > 0 ? args[0] : null;
            string manifestPath = args.Length > 1 ? args[1] : Path.Combine(hostDir, "SyraNex.addin");

            // The manifest names the assembly (relative to the manifest) and the application class.
            var manifest = new XmlDocument();
            manifest.Load(manifestPath);
            var addIn = (XmlElement)manifest.SelectSingleNode("/RevitAddIns/AddIn[@Type='Application']");
            string assemblyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifestPath)), addIn["Assembly"].InnerText);
            string className = addIn["FullClassName"].InnerText;
            Console.WriteLine($"Add-in: {addIn["Name"]?.InnerText} ({assemblyPath}, {className})");

            Assembly addInAssembly = Assembly.LoadFrom(assemblyPath);
            var application = (IExternalApplication)Activator.CreateInstance(addInAssembly.GetType(className, true));

            var uicApplication = new UIControlledApplication();
            Console.WriteLine("OnStartup ...");
            try
            {
                Result startup = application.OnStartup(uicApplication);
                Console.WriteLine($"OnStartup: {startup}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"OnStartup stopped: {Describe(ex)}");
                Console.WriteLine("Built up to there:");
            }
            PrintRibbon(uicApplication);

            if (commandName == null) return 0;
            return RunCommand(addInAssembly, commandName);
        }

        private static void PrintRibbon(UIControlledApplication uicApplication)
        {
            foreach (string tab in uicApplication.RibbonTabs)
            {
                Console.WriteLine($"Tab '{tab}'");
                foreach (RibbonPanel panel in uicApplication.GetRibbonPanels(tab))
                {
                    Console.WriteLine($"  Panel '{panel.Name}'");
                    foreach (RibbonPanelEntry entry in panel.Layout)
                    {
                        switch (entry.Kind)
                        {
                            case RibbonPanelEntryKind.Separator:
                                Console.WriteLine("    ----");
                                break;
                            case RibbonPanelEntryKind.SlideOut:
                                Console.WriteLine("    (slide-out)");
                                break;
                            case RibbonPanelEntryKind.Stack:
                                Console.WriteLine($"    stack of {entry.Items.Count}:");
                                foreach (RibbonItem item in entry.Items) Console.WriteLine("      " + Describe(item));
                                break;
                            default:
                                Console.WriteLine("    " + Describe(entry.Items[0]));
                                break;
                        }
                    }
                }
            }
        }

        private static string Describe(RibbonItem item)
        {
            string command = item is PushButton button ? $" -> {button.ClassName}" : "";
            return $"{item.ItemType} '{item.Name}' \"{item.ItemText}\"{command}";
        }

        private static int RunCommand(Assembly addInAssembly, string commandName)
        {
            Type[] types;
            try
            {
                types = addInAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Under Mono the window classes cannot load (no PresentationFramework); the commands can.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            // Names first: asking a window class for its base types fails under Mono.
            Type commandType = types.FirstOrDefault(t =>
                (t.FullName == commandName || t.Name == commandName) && typeof(IExternalCommand).IsAssignableFrom(t));
            if (commandType == null)
            {
                Console.WriteLine($"No command class '{commandName}' in {addInAssembly.GetName().Name}.");
                return 1;
            }

            // An open project document, as a command sees it in Revit.
            var document = new Document();
            var uiApplication = new UIApplication(document.Application) { ActiveUIDocument = new UIDocument(document) };
            var command = (IExternalCommand)Activator.CreateInstance(commandType);
            Console.WriteLine($"Command {commandType.FullName}");
            try
            {
                // Revit asks the availability class first; the add-in names the command class itself.
                if (command is IExternalCommandAvailability availability
                    && !availability.IsCommandAvailable(uiApplication, new CategorySet()))
                {
                    Console.WriteLine("  IsCommandAvailable: false (refused)");
                    return 0;
                }
                Console.WriteLine("  IsCommandAvailable: true");
                string message = "";
                Result result = command.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
                Console.WriteLine($"  Execute: {result}{(string.IsNullOrEmpty(message) ? "" : " - " + message)}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"  Stopped: {Describe(ex)}");
            }
            return 0;
        }

        private static string Describe(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            return $"{ex.GetType().Name}: {ex.Message}";
        }
    }
}
