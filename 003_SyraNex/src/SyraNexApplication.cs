/*
 * Builds a Revit add-in's ribbon at startup from XML menu definitions exposed by SystemData, after
 * setting shared application state and loading extra assemblies listed under lib/dll. OnStartup
 * walks each menu/tab, then each panel, then each child element. CreateItemData turns an element
 * name into the matching ribbon item data. SetItem then dispatches on the created item's runtime
 * type to a Set* method, which applies the tooltip, embedded image and CHM help, and for
 * containers adds child items recursively. The license push button is kept in a static field so
 * SetLicenseButtonIcon can later swap its text, icon and tooltip from the license state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Reflection;
using System.Xml;
using AlriDex.Common;
using System.Windows.Media;

namespace SyraNex
{
    /// <summary>
    /// Entry point that Revit loads as an external application; Revit calls OnStartup once when
    /// loading the add-in and OnShutdown when unloading it.
    /// </summary>
    class SyraNexApplication : IExternalApplication
    {
        /// <summary>
        /// Holds the instance that ran OnStartup; it stays null until startup has passed the
        /// SystemData check and loaded the extra libraries.
        /// </summary>
        private static SyraNexApplication _application;

        /// <summary>
        /// Static access to the running instance; only OnStartup assigns it, so anything reading it
        /// before that point sees null.
        /// </summary>
        public static SyraNexApplication Application
        {
            get { return _application; }
            private set { _application = value; }
        }

        /// <summary>
        /// Assigned only when a ribbon item named cmdLicense turns out to be a push button;
        /// SetLicenseButtonIcon dereferences it without a null check, so that method needs this
        /// field set first.
        /// </summary>
        public static PushButton LicenseButton;
       
        /// <summary>
        /// The order of steps matters. The version, web config and resource directory are set
        /// before SystemData is built. The extra libraries are loaded before any ribbon item is
        /// created. Event hooks and the license manager come last, after the whole ribbon exists.
        /// Returning Failed when SystemData is not OK stops the add-in before any tab or panel is
        /// created.
        /// </summary>
        public Result OnStartup(UIControlledApplication uicApplication)
        {
            // Every PushButtonData and ToggleButtonData created below uses this path as its
            // assembly, so command classes are resolved in this DLL.
            string thisAssemblyPath = Assembly.GetExecutingAssembly().Location;

            global::SyraNex.Application.SetRevitVersionNumber(uicApplication.ControlledApplication.VersionNumber);
            global::SyraNex.Application.LoadWebConfig();
            global::SyraNex.Application.CreateResourceDirectory();

            // Revit's main window handle goes into SystemData, whose static IsOk flag is checked
            // right after construction.
            SystemData dt = new SystemData(uicApplication.MainWindowHandle);
            if (!SystemData.IsOk) return Result.Failed;

            // Each lib/dll name attribute is resolved against this add-in's folder, e.g. name
            // Extra.dll beside the add-in DLL gives that folder plus Extra.dll; if the file is
            // missing, LoadFile throws out of OnStartup.
            foreach (XmlElement ele in SystemData.SystemSelectElements(new string[] { "lib", "dll" }))
            {
                string libraryPath = Path.Combine(Path.GetDirectoryName(thisAssemblyPath), ele.GetAttribute("name"));
                Assembly.LoadFile(libraryPath);
            }

            // Assigned only after the libraries load, so a failure in any earlier step leaves
            // Application null.
            Application = this;

            foreach (XmlElement tabElement in SystemData.SystemSelectElements(new string[] { "menu", "tab" }))
            {
                string mt = tabElement.GetAttribute("text");
                // CreateRibbonTab throws if a tab with this text already exists, e.g. when two tab
                // elements share a name; ignoring that lets the panels below attach to the
                // existing tab.
                try
                {
                    uicApplication.CreateRibbonTab(mt);
                }
                catch
                {
                    // エラー無視
                }

                foreach (XmlElement panelElement in XmlDef.SelectElements(tabElement, "panel"))
                {
                    string mp = panelElement.GetAttribute("text");
                    // The panel is placed under the tab text mt, and its title mp comes from the
                    // panel's own text attribute.
                    RibbonPanel rp = uicApplication.CreateRibbonPanel(mt, mp);

                    // Every child element is visited, slideOut included; CreateItemData maps
                    // slideOut to null, so it is skipped in this loop and handled after it.
                    foreach (XmlElement buttonOrStackElement in XmlDef.SelectElements(panelElement, "*"))
                    {
                        if (buttonOrStackElement.Name == "separator")
                        {
                            rp.AddSeparator();
                            continue;
                        }

                        // A stack shows up to three items in one column. Zero valid children add
                        // nothing, and one becomes a plain item. Two or three become a stacked
                        // pair or triple, and with four or more only the first three are added.
                        // Item data and source elements are kept in parallel lists so riitems[i]
                        // is configured from buttonelements[i].
                        if (buttonOrStackElement.Name == "stack")
                        {
                            List<RibbonItemData> ritemdatas = new List<RibbonItemData>();
                            List<XmlElement> buttonelements = new List<XmlElement>();
                            foreach (XmlElement stackbuttonelement in XmlDef.SelectElements(buttonOrStackElement, "*"))
                            {
                                // Children with names CreateItemData does not map yield null and
                                // are left out of both lists, so the index pairing between data
                                // and element stays aligned.
                                RibbonItemData ritemdata = CreateItemData(stackbuttonelement, thisAssemblyPath);
                                if (ritemdata != null)
                                {
                                    ritemdatas.Add(ritemdata);
                                    buttonelements.Add(stackbuttonelement);
                                }
                            }
                            IList<RibbonItem> riitems;
                            switch (ritemdatas.Count)
                            {
                                case 0:
                                    // Inside a switch, continue moves on to the next child of the
                                    // panel loop, so a stack never reaches the mode check below.
                                    continue;
                                case 1:
                                    riitems = new List<RibbonItem> { rp.AddItem(ritemdatas[0]) };
                                    SetItem(riitems[0], buttonelements[0], thisAssemblyPath);
                                    continue;
                                case 2:
                                    riitems = rp.AddStackedItems(ritemdatas[0], ritemdatas[1]);
                                    SetItem(riitems[0], buttonelements[0], thisAssemblyPath);
                                    SetItem(riitems[1], buttonelements[1], thisAssemblyPath);
                                    continue;
                                default:
                                    riitems = rp.AddStackedItems(ritemdatas[0], ritemdatas[1], ritemdatas[2]);
                                    SetItem(riitems[0], buttonelements[0], thisAssemblyPath);
                                    SetItem(riitems[1], buttonelements[1], thisAssemblyPath);
                                    SetItem(riitems[2], buttonelements[2], thisAssemblyPath);
                                    continue;
                            }
                        }

                        // Only separators and stacks skip this check; plain items whose mode
                        // attribute is exactly debug are left off the ribbon.
                        if (IsRibbonItemVisibleForDebug(buttonOrStackElement))
                        {
                            RibbonItemData ritemdata = CreateItemData(buttonOrStackElement, thisAssemblyPath);
                            // The slideOut element (handled below) and other unmapped names give no item data.
                            if (ritemdata == null) continue;
                            RibbonItem ri = rp.AddItem(ritemdata);
                            SetItem(ri, buttonOrStackElement, thisAssemblyPath);

                            // The license button is found by its name attribute cmdLicense. Its
                            // XML text, icon and tooltip, already applied by SetItem, are then
                            // overwritten from the current license state.
                            if (ri.Name == "cmdLicense" && ri is PushButton)
                            {
                                LicenseButton = ri as PushButton;
                                SetLicenseButtonIcon();
                            }
                        }
                    }

                    // Items added after AddSlideOut go into the panel's expandable slide-out area,
                    // so AddSlideOut has to run before those buttons are added.
                    XmlElement slideOut = XmlDef.SelectElement(panelElement, "slideOut");
                    if (slideOut != null)
                    {
                        rp.AddSlideOut();
                        foreach (XmlElement items in XmlDef.SelectElements(slideOut, "button"))
                        {
                            RibbonItemData ritemdata = CreateItemData(items, thisAssemblyPath);
                            // Only button children of the slide-out are selected, so each produces
                            // PushButtonData and the cast yields a PushButton.
                            PushButton pb = rp.AddItem(ritemdata) as PushButton;
                            SetItem(pb, items, thisAssemblyPath);
                        }
                    }
                }
            }

            // Events are hooked only after the whole ribbon is built, so an exception during
            // ribbon creation leaves them unregistered.
            uicApplication.ControlledApplication.ApplicationInitialized += ApplicationInitialized;
            uicApplication.ApplicationClosing += OnApplicationClosing;

            // By this point LicenseButton is already set if the XML defines a cmdLicense push
            // button.
            global::SyraNex.Application.LoadLicenseManager();

            return Result.Succeeded;
        }

        /// <summary>
        /// The check is case-sensitive: a missing or empty mode attribute, or any value other than
        /// exactly debug, such as Debug or release, keeps the item visible.
        /// </summary>
        private bool IsRibbonItemVisibleForDebug(XmlElement element)
        {
            string modeIndicator = element.GetAttribute("mode");
            if (string.IsNullOrEmpty(modeIndicator))
                return true;

            if (modeIndicator == "debug")
                return false;

            return true;
        }

        /// <summary>
        /// Maps the element name to the matching ribbon data type, using the name attribute as the
        /// internal name and text as the caption. Push and toggle buttons also take the command
        /// attribute as the class name in the given assembly. Any other element name, such as
        /// separator, stack or slideOut, returns null, and the callers use null to skip the
        /// element.
        /// </summary>
        protected RibbonItemData CreateItemData(XmlElement itemElement, String thisAssemblyPath)
        {
            RibbonItemData rd = null;
            switch (itemElement.Name)
            {
                case "button":
                    rd = new PushButtonData(itemElement.GetAttribute("name"), itemElement.GetAttribute("text"), thisAssemblyPath, itemElement.GetAttribute("command"));
                    break;
                case "pulldown":
                    rd = new PulldownButtonData(itemElement.GetAttribute("name"), itemElement.GetAttribute("text"));
                    break;
                case "split":
                    rd = new SplitButtonData(itemElement.GetAttribute("name"), itemElement.GetAttribute("text"));
                    break;
                case "radio":
                    rd = new RadioButtonGroupData(itemElement.GetAttribute("name"));
                    break;
                case "toggle":
                    rd = new ToggleButtonData(itemElement.GetAttribute("name"), itemElement.GetAttribute("text"), thisAssemblyPath, itemElement.GetAttribute("command"));
                    break;
                case "combo":
                    rd = new ComboBoxData(itemElement.GetAttribute("name"));
                    break;
                case "item":
                    rd = new ComboBoxMemberData(itemElement.GetAttribute("name"), itemElement.GetAttribute("text"));
                    break;
                case "text":
                    rd = new TextBoxData(itemElement.GetAttribute("name"));
                    break;
            }
            return rd;
        }

        /// <summary>
        /// Dispatches on the runtime type of the created item. ToggleButton is tested first because
        /// it derives from PushButton; if the PushButton test came first, toggles would go through
        /// SetButton instead of SetRadioButton. An item matching none of the types is left
        /// unchanged.
        /// </summary>
        protected void SetItem(RibbonItem ribbonItem, XmlElement buttonElement, String thisAssemblyPath)
        {
            ToggleButton rt = ribbonItem as ToggleButton;
            if (rt != null)
            {
                SetRadioButton(rt, buttonElement);
                return;
            }

            PushButton rp = ribbonItem as PushButton;
            SplitButton rs = ribbonItem as SplitButton;
            PulldownButton rl = ribbonItem as PulldownButton;
            RadioButtonGroup rd = ribbonItem as RadioButtonGroup;
            ComboBox rc = ribbonItem as ComboBox;
            ComboBoxMember rm = ribbonItem as ComboBoxMember;
            TextBox rx = ribbonItem as TextBox;
            if (rp != null) SetButton(rp, buttonElement);
            else if (rs != null) SetSplitButton(rs, buttonElement, thisAssemblyPath);
            else if (rl != null) SetPulldownButton(rl, buttonElement, thisAssemblyPath);
            else if (rd != null) SetRadioButtonGroup(rd, buttonElement, thisAssemblyPath);
            else if (rc != null) SetComboBox(rc, buttonElement, thisAssemblyPath);
            else if (rm != null) SetComboBoxMember(rm, buttonElement);
            else if (rx != null) SetTextBox(rx, buttonElement);
        }

        /// <summary>
        /// Images come from embedded resources named "SyraNex." plus the "image" attribute, so the
        /// resource must be embedded under that exact name.
        /// </summary>
        protected void SetButton(PushButton pushButton, XmlElement buttonElement)
        {
            string tooltip = buttonElement.GetAttribute("toolTip");
            if ("" != tooltip)
            {
                pushButton.ToolTip = tooltip;
            }

            // A non-empty image attribute is read as an embedded resource stream and turned into a
            // GDI bitmap handle, then into a WPF BitmapSource; only LargeImage is set, never the
            // small image.
            string image = buttonElement.GetAttribute("image");
            if ("" != image)
            {
                IntPtr hBitmap = new System.Drawing.Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SyraNex." + image)).GetHbitmap();
                try
                {
                    pushButton.LargeImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // The handle from GetHbitmap is released whether or not the conversion
                    // succeeded, because CreateBitmapSourceFromHBitmap copies the pixels and does
                    // not take ownership of the handle.
                    AlriDex.WPF.WPFGraphicsUtility.DeleteObject(hBitmap);
                }
            }


            string help = buttonElement.GetAttribute("help");

            if ("" != help)
            {
                // The help attribute is joined to SystemData.ExecutePath and converted through a
                // URI, so AbsolutePath gives forward slashes and escaped characters, e.g. a space
                // becomes %20.
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.ChmFile, new System.Uri(Path.Combine(SystemData.ExecutePath, help)).AbsolutePath);
                pushButton.SetContextualHelp(ch);
            }

            // Reusing the command class as the availability class means the class named by the
            // command attribute must also implement IExternalCommandAvailability, which Revit uses
            // to decide when the button is enabled.
            pushButton.AvailabilityClassName = pushButton.ClassName;
        }

        /// <summary>
        /// Adds each button child as a member of the split button and configures it through
        /// SetItem, inserts separators in place, and ignores any other child name. The split
        /// button's own tooltip, image and help come from the parent element.
        /// </summary>
        protected void SetSplitButton(SplitButton splitButton, XmlElement buttonElement, String thisAssemblyPath)
        {
            foreach (XmlElement splitIteamElement in XmlDef.SelectElements(buttonElement, "*"))
            {
                if (splitIteamElement.Name == "separator")
                {
                    splitButton.AddSeparator();
                }
                else if (splitIteamElement.Name == "button")
                {
                    // Button elements always produce PushButtonData from CreateItemData, so this
                    // cast succeeds.
                    PushButtonData pushData = CreateItemData(splitIteamElement, thisAssemblyPath) as PushButtonData;
                    RibbonItem pushMemeber = splitButton.AddPushButton(pushData);

                    SetItem(pushMemeber, splitIteamElement, thisAssemblyPath);
                }
            }

            string tooltip = buttonElement.GetAttribute("toolTip");
            if ("" != tooltip)
            {
                splitButton.ToolTip = tooltip;
            }

            string image = buttonElement.GetAttribute("image");
            if ("" != image)
            {
                IntPtr hBitmap = new System.Drawing.Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SyraNex." + image)).GetHbitmap();
                try
                {
                    splitButton.LargeImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    AlriDex.WPF.WPFGraphicsUtility.DeleteObject(hBitmap);
                }
            }

            string help = buttonElement.GetAttribute("help");
            if ("" != help)
            {
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.ChmFile, new System.Uri(Path.Combine(SystemData.ExecutePath, help)).AbsolutePath);
                splitButton.SetContextualHelp(ch);
            }
        }

        /// <summary>
        /// Works like SetSplitButton, but for a pulldown: members are added in document order, and
        /// the pulldown's own tooltip, image and help are applied after its members.
        /// </summary>
        protected void SetPulldownButton(PulldownButton pulldownButton, XmlElement buttonElement, String thisAssemblyPath)
        {
            foreach (XmlElement pullIteamElement in XmlDef.SelectElements(buttonElement, "*"))
            {
                if (pullIteamElement.Name == "separator")
                {
                    pulldownButton.AddSeparator();
                }
                else if (pullIteamElement.Name == "button")
                {
                    PushButtonData pushData = CreateItemData(pullIteamElement, thisAssemblyPath) as PushButtonData;
                    RibbonItem pushMemeber = pulldownButton.AddPushButton(pushData);
                    SetItem(pushMemeber, pullIteamElement, thisAssemblyPath);
                }
            }

            string tooltip = buttonElement.GetAttribute("toolTip");
            if ("" != tooltip)
            {
                pulldownButton.ToolTip = tooltip;
            }

            string image = buttonElement.GetAttribute("image");
            if ("" != image)
            {
                IntPtr hBitmap = new System.Drawing.Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SyraNex." + image)).GetHbitmap();
                try
                {
                    pulldownButton.LargeImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    AlriDex.WPF.WPFGraphicsUtility.DeleteObject(hBitmap);
                }
            }

            string help = buttonElement.GetAttribute("help");
            if ("" != help)
            {
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.ChmFile, new System.Uri(Path.Combine(SystemData.ExecutePath, help)).AbsolutePath);
                pulldownButton.SetContextualHelp(ch);
            }
        }

        /// <summary>
        /// Each child is treated as a toggle; only toggle elements produce ToggleButtonData from
        /// CreateItemData. Separators are not handled specially here, and the group itself gets no
        /// image.
        /// </summary>
        protected void SetRadioButtonGroup(RadioButtonGroup radioButtonGroup, XmlElement buttonElement, String thisAssemblyPath)
        {
            foreach (XmlElement toggleItemElement in XmlDef.SelectElements(buttonElement, "*"))
            {
                ToggleButtonData pushData = CreateItemData(toggleItemElement, thisAssemblyPath) as ToggleButtonData;
                RibbonItem pushMemeber = radioButtonGroup.AddItem(pushData);
                // Group members are ToggleButtons, so SetItem routes each one to SetRadioButton.
                SetItem(pushMemeber, toggleItemElement, thisAssemblyPath);
            }

            string tooltip = buttonElement.GetAttribute("toolTip");
            if ("" != tooltip)
            {
                radioButtonGroup.ToolTip = tooltip;
            }

            string help = buttonElement.GetAttribute("help");
            if ("" != help)
            {
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.ChmFile, new System.Uri(Path.Combine(SystemData.ExecutePath, help)).AbsolutePath);
                radioButtonGroup.SetContextualHelp(ch);
            }
        }

        /// <summary>
        /// Configures a single toggle button, whether it sits in a radio group or directly on a
        /// panel; unlike SetButton, it sets no availability class.
        /// </summary>
        protected void SetRadioButton(ToggleButton toggleButton, XmlElement buttonElement)
        {
            string tooltip = buttonElement.GetAttribute("toolTip");
            if ("" != tooltip)
            {
                toggleButton.ToolTip = tooltip;
            }

            string image = buttonElement.GetAttribute("image");
            if ("" != image)
            {
                IntPtr hBitmap = new System.Drawing.Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SyraNex." + image)).GetHbitmap();
                try
                {
                    toggleButton.LargeImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    AlriDex.WPF.WPFGraphicsUtility.DeleteObject(hBitmap);
                }
            }

            string help = buttonElement.GetAttribute("help");
            if ("" != help)
            {
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.ChmFile, new System.Uri(Path.Combine(SystemData.ExecutePath, help)).AbsolutePath);
                toggleButton.SetContextualHelp(ch);
            }
        }

        /// <summary>
        /// Separator children are inserted in place. Every other child goes through CreateItemData,
        /// where an item element yields ComboBoxMemberData, and is configured through SetItem,
        /// which reaches SetComboBoxMember.
        /// </summary>
        protected void SetComboBox(ComboBox comboBox, XmlElement buttonElement, String thisAssemblyPath)
        {
            foreach (XmlElement comboItemElement in XmlDef.SelectElements(buttonElement, "*"))
            {
                if (comboItemElement.Name == "separator")
                {
                    comboBox.AddSeparator();
                    continue;
                }
                ComboBoxMemberData pushData = CreateItemData(comboItemElement, thisAssemblyPath) as ComboBoxMemberData;
                RibbonItem pushMemeber = comboBox.AddItem(pushData);
                SetItem(pushMemeber, comboItemElement, thisAssemblyPath);
            }

            string tooltip = buttonElement.GetAttribute("toolTip");
            if ("" != tooltip)
            {
                comboBox.ToolTip = tooltip;
            }

            string help = buttonElement.GetAttribute("help");
            if ("" != help)
            {
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.ChmFile, new System.Uri(Path.Combine(SystemData.ExecutePath, help)).AbsolutePath);
                comboBox.SetContextualHelp(ch);
            }
        }

        /// <summary>
        /// Combo box members and text boxes take only a tooltip and help; no image attribute is
        /// read for them.
        /// </summary>
        protected void SetComboBoxMember(ComboBoxMember member, XmlElement buttonElement)
        {
            string tooltip = buttonElement.GetAttribute("toolTip");
            if ("" != tooltip)
            {
                member.ToolTip = tooltip;
            }

            string help = buttonElement.GetAttribute("help");
            if ("" != help)
            {
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.ChmFile, new System.Uri(Path.Combine(SystemData.ExecutePath, help)).AbsolutePath);
                member.SetContextualHelp(ch);
            }
        }

        protected void SetTextBox(TextBox textBox, XmlElement buttonElement)
        {
            string tooltip = buttonElement.GetAttribute("toolTip");
            if ("" != tooltip)
            {
                textBox.ToolTip = tooltip;
            }

            string help = buttonElement.GetAttribute("help");
            if ("" != help)
            {
                ContextualHelp ch = new ContextualHelp(ContextualHelpType.ChmFile, new System.Uri(Path.Combine(SystemData.ExecutePath, help)).AbsolutePath);
                textBox.SetContextualHelp(ch);
            }
        }

        /// <summary>
        /// Nothing happens at shutdown itself; closing work goes through OnApplicationClosing,
        /// registered in OnStartup.
        /// </summary>
        public Result OnShutdown(UIControlledApplication uicApplication)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Runs once Revit has finished initializing. The sender is the Revit Application, which is
        /// wrapped so DocumentClosing can be subscribed for every document closed afterwards.
        /// </summary>
        void ApplicationInitialized(object sender, Autodesk.Revit.DB.Events.ApplicationInitializedEventArgs arg)
        {
           
            UIApplication app = new UIApplication(sender as Autodesk.Revit.ApplicationServices.Application);
            app.Application.DocumentClosing += DocumentClosing;
        }

        void DocumentClosing(object sender, Autodesk.Revit.DB.Events.DocumentClosingEventArgs arg)
        {
        }

        /// <summary>
        /// Switches the license button between two states based on IsLicensed. When licensed, it
        /// sets the title message constant for disabling and the LicenseOn icon; otherwise, the
        /// title constant for enabling and the LicenseOff icon. Because it reads the static
        /// LicenseButton, it can be called again whenever the license state changes to refresh the
        /// button.
        /// </summary>
        public static void SetLicenseButtonIcon()
        {
            if (global::SyraNex.Application.IsLicensed())
            {
                LicenseButton.ItemText = StringUtility.GetMessage(Model.MessageConstants.REVITリボン_機能無効_タイトル);
                TrySetBitmapResourceToButton(LicenseButton, global::SyraNex.Properties.Resources.LicenseOn);
                LicenseButton.ToolTip = "機能を無効にするライセンスを解放します。";
            }
            else
            {
                LicenseButton.ItemText = StringUtility.GetMessage(Model.MessageConstants.REVITリボン_機能有効_タイトル);
                TrySetBitmapResourceToButton(LicenseButton, global::SyraNex.Properties.Resources.LicenseOff);
                LicenseButton.ToolTip = "機能を有効にするライセンスを取得します。";
            }
        }

        /// <summary>
        /// Buttonへ、サイズ指定無しの(複数のサイズが内包された)アイコンを設定する。
        /// </summary>
        /// <param name="button">アイコンを指定するbutton</param>
        /// <param name="bitmap">指定するアイコン</param>
        /// <returns>成功 = True ; 失敗 = False</returns>
        public static bool TrySetBitmapResourceToButton(RibbonButton button, System.Drawing.Bitmap bitmap)
        {
            // A null button or bitmap returns false without touching the button.
            if (null == button || null == bitmap) return false;
            IntPtr hBitmap = bitmap.GetHbitmap();

            // If the conversion throws, false is returned, but the finally block still deletes the
            // GDI handle first; the Bitmap object itself is not disposed here.
            try
            {
                button.LargeImage = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            catch (System.Exception) { return false; }
            finally
            {
                AlriDex.WPF.WPFGraphicsUtility.DeleteObject(hBitmap);
            }

            return true;
        }

        void OnApplicationClosing(object sender, Autodesk.Revit.UI.Events.ApplicationClosingEventArgs eventArgs)
        {
            // Passes the closing event, sender and arguments unchanged, to the shared Application
            // class.
            global::SyraNex.Application.OnRvtApplicationClosing(sender, eventArgs);
        }
    }
}
