/*
 * Toggles the large image of the cmdLicense ribbon button between an off image and the image named
 * in the add-in's menu definition. Execute first shows an information box. It then walks the menu
 * XML from SystemData to find the tab and panel texts, matches them against Revit's ribbon panels,
 * and searches the panel items for a PushButton named cmdLicense. The static IsOn flag records
 * which image comes next and is flipped only after a non-empty image path was used.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain;
using Belnedex.Revit.Infrastructure.Common.Command;
using SyraNex.Model;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using AlriDex.WPF;
using System.Xml;
using System.Windows.Interop;

namespace SyraNex.Features.License
{
    [Transaction(TransactionMode.Manual)]
    public class cmdLicense : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// Static, so the state lasts across command runs for as long as the add-in stays loaded;
        /// true means the next click switches to the off image.
        /// </summary>
        private static bool IsOn = true;

        /// <summary>
        /// リボンメニューからのコマンドの有効・無効をセットします。
        /// </summary>
        /// <param name="applicationData">Revitアプリケーション情報</param>
        /// <param name="selectedCategories">人工区分リスト</param>
        /// <returns>コマンドが有効な場合 true</returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            // The button is off with no active document and in the family editor.
            if (null == applicationData.ActiveUIDocument || applicationData.ActiveUIDocument.Document.IsFamilyDocument)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ライセンスボタンのイメージを切り替えます。
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // This information box appears before any ribbon work and must be dismissed before the
            // image changes.
            MessageBox.Show(commandData.Application.MainWindowHandle, "ほげ", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Information);

            // RibbonPanelを取得
            var tabElement = SystemData.SystemSelectElement(["menu", $"tab{XmlDef.CreateAttString("name", "BelnedexTools")}"]);
            // パネル取得用タブ名取得
            string curTabName = tabElement.GetAttribute("text");
            // リボンパネルを取得する
            var curTab = commandData.Application.GetRibbonPanels(curTabName);
            // ボタンを取得する
            var panelElement = XmlDef.SelectElement(tabElement, ["panel" + XmlDef.CreateAttString("name", "SyraNex")]);
            // First throws if no panel on the tab has the text attribute of the SyraNex panel
            // element.
            var curPanel = curTab.First(x => x.Name == panelElement.GetAttribute("text"));
            var buttonElement = (XmlElement)panelElement.SelectSingleNode("button" + XmlDef.CreateAttString("name", "cmdLicense"));
            PushButton? curButton = null;
            // The loop stops at the first PushButton named cmdLicense; items that are not push
            // buttons cast to null and are passed over.
            foreach (RibbonItem curItem in curPanel.GetItems())
            {
                curButton = curItem as PushButton;
                if (curButton is not null && curButton.Name == "cmdLicense")
                {
                    break;
                }
            }
            if (curButton is not null)
            {
                // ボタンイメージを変えるためのパス取得
                string path = "";
                // With IsOn true the off image from the system parameters is used; otherwise the
                // button's configured image restores its normal look.
                if (IsOn)
                {
                    path = SystemData.SystemParam("LicenseOffImage");
                }
                else
                {
                    path = buttonElement.GetAttribute("image");
                }
                // Iconにセットするためのパスが設定されている場合に設定する
                if ("" != path)
                {
                    // The path is resolved as an embedded resource with "SyraNex." in front, so
                    // "Resources.off.png" is looked up as "SyraNex.Resources.off.png".
                    var rimage = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SyraNex." + path);
                    // GetHbitmap creates a GDI bitmap handle, which the finally block frees with
                    // DeleteObject even when the conversion fails.
                    IntPtr icon = new Bitmap(rimage).GetHbitmap();
                    try
                    {
#pragma warning disable CA1416 // プラットフォームの互換性を検証
                        // Conversion errors are swallowed by the empty catch, and IsOn still flips
                        // afterwards, so the flag changes even if the image did not.
                        curButton.LargeImage = Imaging.CreateBitmapSourceFromHBitmap(icon, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
#pragma warning restore CA1416 // プラットフォームの互換性を検証
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        WPFGraphicsUtility.DeleteObject(icon);
                    }
                    // ライセンスイメージのオンオフを切り替え
                    IsOn = !IsOn;
                }
            }
            return Result.Succeeded;
        }
    }
}
