/*
 * Shows a message box, then swaps the large image of the ribbon button named cmdLicense each time
 * it runs. The tab and panel captions come from the menu XML held by SystemData and are matched
 * against the live ribbon panels, and the button is then found by name. The static IsOn flag
 * remembers which image is showing between runs: the first run shows the LicenseOffImage resource,
 * and the next restores the image attribute from the button's XML entry.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace SyraNex
{
    [Transaction(TransactionMode.Manual)]
    public class cmdLicense : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// Shared by every run in the process, and flipped only when a non-empty image name was
        /// found.
        /// </summary>
        static bool IsOn = true;

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            if (applicationData.ActiveUIDocument == null) return false;
            if (applicationData.ActiveUIDocument.Document.IsFamilyDocument) return false;

            return true;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            MessageBox.Show(commandData.Application.MainWindowHandle, "???", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Asterisk);

            var menu = SystemData.SystemSelectElement("menu", "tab" + XmlDef.CreateAttString("name", "BelnedexTools"));
            var tab = menu.GetAttribute("text");
            var panels = commandData.Application.GetRibbonPanels(tab);

            var panelElement = XmlDef.SelectElement(menu, "panel" + XmlDef.CreateAttString("name", "SyraNex"));
            // First throws if no ribbon panel's Name equals the panel element's text attribute.
            var panel = panels.First(x => x.Name == panelElement.GetAttribute("text"));

            var ButtonElement = (XmlElement)panelElement.SelectSingleNode("button" + XmlDef.CreateAttString("name", "cmdLicense"));

            PushButton Button = null;
            // The loop stops at the first PushButton whose Name is cmdLicense.
            foreach (var item in panel.GetItems())
            {
                Button = item as PushButton;
                if (Button != null && Button.Name == "cmdLicense")
                {
                    break;
                }
            }
            if (Button != null)
            {
                var image = "";
                if (IsOn)
                {
                    image = SystemData.SystemParam("LicenseOffImage");
                }
                else
                {
                    image = ButtonElement.GetAttribute("image");
                }
                if ("" != image)
                {
                    // Image names resolve to embedded resources with a SyraNex prefix; for
                    // example, an image value of on.png is read as SyraNex.on.png.
                    var bmp = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SyraNex." + image));
                    var i = bmp.GetHbitmap();
                    try
                    {
                        Button.LargeImage = Imaging.CreateBitmapSourceFromHBitmap(i, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Releases the GDI handle made by GetHbitmap whether or not the WPF
                        // conversion succeeded.
                        SyraNexApplication.DeleteObject(i);
                    }
                    IsOn = !IsOn;
                }
            }

            return Result.Succeeded;
        }
    }
}
