/*
 * Drives the output window. It creates the view models of the setting panels (area scheme, phase,
 * floor, equipment floor, boundary, file name) and of the progress panel, and passes load and
 * close events down to them. OutputExecute first writes the settings into the inputData element of
 * the configuration through SaveData. It then switches the window to its progress view and lets
 * Output gather and export elements, reporting through the progress methods of vwmOutputBase,
 * before closing the window. Moving to the boundary tab adjusts the boundary options to the chosen
 * area scheme.
 */
using System;
using System.Linq;
using SyraNex.Features.Common;
using SyraNex.Constants;
using System.Windows;
using System.Windows.Controls;
using Belnedex.Revit.Infrastructure.Common;
using System.Windows.Input;

namespace SyraNex.Features.Output
{
    public class vwmOutput : vwmOutputBase
    {
        private TabItem _ActiveTab;
        public TabItem ActiveTab
        {
            get { return _ActiveTab; }
            set
            {
                _ActiveTab = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => ActiveTab));
            }
        }
        /// <summary>
        /// Each panel property reads its view model back from the DataContext set in the
        /// constructor, so it only works after construction and while Window is a frmOutput.
        /// </summary>
        public vwmSelectSpatial SpatialCtr { get { return (vwmSelectSpatial)((frmOutput)Window).SpatialCtr.DataContext; } }
        public vwmSetPhase PhaseCtr { get { return (vwmSetPhase)((frmOutput)Window).PhaseCtr.DataContext; } }
        public vwmSetFloor FloorCtr { get { return (vwmSetFloor)((frmOutput)Window).FloorCtr.DataContext; } }
        public vwmSetEquipmentFloor EquipmentFloorCtr { get { return (vwmSetEquipmentFloor)((frmOutput)Window).EquipmentFloorCtr.DataContext; } }
        public vwmSetBoundary BoundaryCtr { get { return (vwmSetBoundary)((frmOutput)Window).BoundaryCtr.DataContext; } }
        public vwmSetFileName FileNameCtr { get { return (vwmSetFileName)((frmOutput)Window).FileNameCtr.DataContext; } }
        public ICommand SelectionChangedCommand { get; protected set; }
        /// <summary>
        /// Sets the static Object and every panel DataContext before anything reads them; the
        /// progress view model is also kept in _ProgressCtr for ProgressCtr.
        /// </summary>
        public vwmOutput(frmOutput dlg, Autodesk.Revit.DB.Document document, Output output)
        {
            Object = this;
            _document = document;
            _output = output;
            Window = dlg;
            dlg.SpatialCtr.DataContext = new vwmSelectSpatial(dlg);
            dlg.PhaseCtr.DataContext = new vwmSetPhase(dlg);
            dlg.FloorCtr.DataContext = new vwmSetFloor(dlg);
            dlg.EquipmentFloorCtr.DataContext = new vwmSetEquipmentFloor(dlg);
            dlg.BoundaryCtr.DataContext = new vwmSetBoundary(dlg);
            dlg.FileNameCtr.DataContext = new vwmSetFileName(dlg);
            dlg.ProgressCtr.DataContext = new vwmProgress(dlg);
            _ProgressCtr = (vwmProgress)dlg.ProgressCtr.DataContext;
            // The window opens on the area-selection tab.
            ActiveTab = dlg.Spatial;
            SelectionChangedCommand = new RelayCommand<string>(this.SelectionChanged);
        }
        public override void OnLoaded()
        {
            SpatialCtr.OnLoaded();
            PhaseCtr.OnLoaded();
            FloorCtr.OnLoaded();
            BoundaryCtr.OnLoaded();
            FileNameCtr.OnLoaded();
            ProgressCtr.OnLoaded();
        }
        public override bool OnClosing()
        {
            var ret = false;
            // Children are asked in order, and the first true answer is returned without asking
            // the rest.
            if (!ret) { ret = SpatialCtr.OnClosing(); }
            if (!ret) { ret = PhaseCtr.OnClosing(); }
            if (!ret) { ret = FloorCtr.OnClosing(); }
            if (!ret) { ret = BoundaryCtr.OnClosing(); }
            if (!ret) { ret = FileNameCtr.OnClosing(); }
            if (!ret) { ret = ProgressCtr.OnClosing(); }
            return ret;
        }
        public override void OnClosed()
        {
            SpatialCtr.OnClosed();
            PhaseCtr.OnClosed();
            FloorCtr.OnClosed();
            BoundaryCtr.OnClosed();
            FileNameCtr.OnClosed();
            ProgressCtr.OnClosed();
        }
        /// <summary>
        /// Rebuilds the inputData element from scratch: XmlElement.RemoveAll drops its attributes
        /// and children, so no entry from an earlier run survives.
        /// </summary>
        public void SaveData()
        {
            var spatial = this.SpatialCtr;
            var phase = this.PhaseCtr;
            var floor = this.FloorCtr;
            var boundary = this.BoundaryCtr;
            var fileName = this.FileNameCtr;
            // The two stored file name parameters are emptied, while the names themselves are
            // written into inputData below.
            var element = SystemData.ConfigSelectElement(new string[] { "parameters", "parameter" + XmlDef.CreateAttString("name", "OutputFileName") });
            if (null != element) { element.SetAttribute("value", ""); }
            element = SystemData.ConfigSelectElement(new string[] { "parameters", "parameter" + XmlDef.CreateAttString("name", "OutputDocumentFileName") });
            if (null != element) { element.SetAttribute("value", ""); }

            var inputData = SystemData.ConfigSelectElement(new string[] { "inputData" });
            if (null == inputData)
            {
                inputData = SystemData.CreateConfigElement("inputData");
                inputData.OwnerDocument.DocumentElement.AppendChild(inputData);
            }
            else
            {
                inputData.RemoveAll();
            }
            inputData.SetAttribute("name", fileName.OutputDocumentFileName);
            inputData.SetAttribute("outputName", fileName.OutputFileName);
            // The boundary choice is saved as CoreCenter or WallCenter.
            inputData.SetAttribute("bondary", boundary.BoundaryCore ? "CoreCenter" : "WallCenter");
            var element1 = SystemData.CreateConfigElement("spatial");
            inputData.AppendChild(element1);
            element1.SetAttribute("name", spatial.GetSelectedDocumentPath());
            element1.SetAttribute("areaScheme", spatial.GetSelectedAreaScheme());

            // Phases are grouped under one link element per link name, and a phase element is
            // reused when its name repeats there, so a later item with the same link and phase
            // names overwrites the output flag of an earlier one.
            foreach (var item in phase.ProjectPhaseList)
            {
                var element2 = XmlDef.SelectElement(inputData, new string[] { "link" + XmlDef.CreateAttString("name", item.Name) });
                if (null == element2)
                {
                    element2 = SystemData.CreateConfigElement("link");
                    inputData.AppendChild(element2);
                    element2.SetAttribute("name", item.Name);
                }

                var element3 = XmlDef.SelectElement(element2, new string[] { "phase" + XmlDef.CreateAttString("name", item.PhaseName) });
                if (null == element3)
                {
                    element3 = SystemData.CreateConfigElement("phase");
                    element2.AppendChild(element3);
                }
                element3.SetAttribute("name", item.PhaseName);
                element3.SetAttribute("output", item.OutputPhase ? "true" : "false");
            }
            foreach (var item in floor.FloorList)
            {
                // Each entry of _LevelGuids is read as project, name and uid; use is true only for
                // the level whose uid equals the floor's SelectedName.Key, so a floor with level
                // uids a and b and key b writes use false, then true.
                foreach (var level in item._LevelGuids)
                {
                    var element4 = SystemData.CreateConfigElement("level");
                    inputData.AppendChild(element4);
                    element4.SetAttribute("project", level[0]);
                    element4.SetAttribute("name", level[1]);
                    element4.SetAttribute("uid", level[2]);
                    element4.SetAttribute("output", item.IsFloor ? "true" : "false");
                    element4.SetAttribute("ground", item.IsGroundFloor ? "true" : "false");
                    element4.SetAttribute("use", (item.SelectedName.Key == level[2]) ? "true" : "false");
                }
                {
                    // Each floor item then writes one floor element and four equipment floor
                    // elements, all keyed by SelectedName.Key, each storing whether it is a
                    // typical floor and which floor it refers to.
                    var element5 = SystemData.CreateConfigElement("floor");
                    inputData.AppendChild(element5);
                    element5.SetAttribute("uid", item.SelectedName.Key);
                    element5.SetAttribute("typicalFloor", item.IsBaseFloor ? "true" : "false");
                    element5.SetAttribute("referenceFloor", item.SelectedBaseFloor.Key);
                }
                {
                    var element5 = SystemData.CreateConfigElement("ventilationFloor");
                    inputData.AppendChild(element5);
                    element5.SetAttribute("uid", item.SelectedName.Key);
                    element5.SetAttribute("typicalFloor", item.EquipmentFloorListItem.IsVentilationBaseFloor ? "true" : "false");
                    element5.SetAttribute("referenceFloor", item.EquipmentFloorListItem.SelectedVentilationBaseFloor.Key);
                }
                {
                    var element5 = SystemData.CreateConfigElement("airConditioningFloor");
                    inputData.AppendChild(element5);
                    element5.SetAttribute("uid", item.SelectedName.Key);
                    element5.SetAttribute("typicalFloor", item.EquipmentFloorListItem.IsAirConditioningBaseFloor ? "true" : "false");
                    element5.SetAttribute("referenceFloor", item.EquipmentFloorListItem.SelectedAirConditioningBaseFloor.Key);
                }
                {
                    var element5 = SystemData.CreateConfigElement("lightingFloor");
                    inputData.AppendChild(element5);
                    element5.SetAttribute("uid", item.SelectedName.Key);
                    element5.SetAttribute("typicalFloor", item.EquipmentFloorListItem.IsLightingBaseFloor ? "true" : "false");
                    element5.SetAttribute("referenceFloor", item.EquipmentFloorListItem.SelectedLightingBaseFloor.Key);
                }
                {
                    var element5 = SystemData.CreateConfigElement("hotWaterSupplyFloor");
                    inputData.AppendChild(element5);
                    element5.SetAttribute("uid", item.SelectedName.Key);
                    element5.SetAttribute("typicalFloor", item.EquipmentFloorListItem.IsHotWaterSupplyBaseFloor ? "true" : "false");
                    element5.SetAttribute("referenceFloor", item.EquipmentFloorListItem.SelectedHotWaterSupplyBaseFloor.Key);
                }
            }
            // copyFittings is one setting for the whole floor panel, and the configuration is
            // saved to storage once, at the end.
            inputData.SetAttribute("copyFittings", floor.FittingCopy ? "true" : "false");
            SystemData.SaveConfigData();
        }
        /// <summary>
        /// Order matters: settings are saved before the panels are hidden, the current cursor is
        /// stored in Cursor before the wait cursor replaces it, and InitCount puts the stored
        /// cursor back once the element count is known.
        /// </summary>
        public void OutputExecute()
        {
            SaveData();
            SettingVisible = Visibility.Collapsed;
            ExecuteVisible = Visibility.Visible;
            Cursor = Window.Cursor;
            var progress = vwmProgress.Object;
            progress.IsIndeterminate = true;
            progress.CurrentCount = 0;
            progress.Message = "出力要素検索中";
            Window.Cursor = Cursors.Wait;
            // Lets the window draw the progress view and message before the blocking element
            // search starts.
            DoEvents();
            _output.GetElementsMain();
            InitCount(_output.Count);
            // The completion message appears only when Execute returns true; the window is closed
            // either way.
            if (_output.Execute(vwmSetFileName.Object.OutputFileName, this))
            {
                MessageBox.Show(Window, Constants.Constants.OutputRblpCommandName + "が完了しました。", SystemData.AppName, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            Window.Close();
        }

        private void SelectionChanged(string arg)
        {
            // Acts only when the active tab is named Boundary.
            if ("Boundary" == ActiveTab.Name)
            {
                var areaScheme = vwmSelectSpatial.Object.GetSelectedAreaScheme();
                // For room and space schemes IsArea is set false; any other scheme sets it true
                // and forces BoundaryCore, which GetPlanSolid in SpatialCheck then reads as the
                // core-center boundary.
                if ("Rooms" == areaScheme || "Spaces" == areaScheme || "Spaces_NoParameter" == areaScheme)
                {
                    vwmSetBoundary.Object.IsArea = false;
                }
                else
                {
                    vwmSetBoundary.Object.IsArea = true;
                    vwmSetBoundary.Object.BoundaryCore = true;
                }
            }
        }
    }
}
