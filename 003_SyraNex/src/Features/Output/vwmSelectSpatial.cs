/*
 * Backs the output dialog page where the user picks what spatial data to export: rooms, spaces
 * with or without a parameter, or one area scheme row from SpatialList. The Rooms, Spaces and
 * Areas flags behave as one group. SelectionChecked, run by a checkbox command with a key string,
 * clears the other flags when one is checked. Each flag's setter shows or hides the space and area
 * sub-panels. GetSelectedAreaScheme and GetSelectedDocumentPath turn the choice into a pair of
 * strings, and SetSelectedAreaScheme turns such a pair back into a choice. The static commands act
 * through the static Object, so they always affect the most recently constructed instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SyraNex.Features.Common;

namespace SyraNex.Features.Output
{
    public class vwmSelectSpatial : ViewModelBase
    {
        /// <summary>
        /// Set by the constructor. The static command handlers read it because they receive no
        /// instance.
        /// </summary>
        static public vwmSelectSpatial Object { get; set; }

        private frmOutput ParentWindow;

        private bool _OutputRooms;
        public bool OutputRooms
        {
            get
            {
                return _OutputRooms;
            }
            set
            {
                _OutputRooms = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => OutputRooms));
                // Only turning the flag on changes panel visibility. For rooms both sub-panels are
                // hidden, and turning a flag off leaves the panels as they were.
                if (_OutputRooms == true)
                {
                    VisibilitySpace = Visibility.Hidden;
                    VisibilityArea = Visibility.Hidden;
                }
            }
        }

        private bool _OutputSpaces;
        public bool OutputSpaces
        {
            get
            {
                return _OutputSpaces;
            }
            set
            {
                _OutputSpaces = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => OutputSpaces));
                if (_OutputSpaces == true)
                {
                    VisibilitySpace = Visibility.Visible;
                    VisibilityArea = Visibility.Hidden;
                }
            }
        }

        private bool _OutputAreas;
        public bool OutputAreas
        {
            get
            {
                return _OutputAreas;
            }
            set
            {
                _OutputAreas = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => OutputAreas));
                if (_OutputAreas == true)
                {
                    VisibilitySpace = Visibility.Hidden;
                    VisibilityArea = Visibility.Visible;
                }
            }
        }

        private Visibility _VisibilitySpace = Visibility.Hidden;
        public Visibility VisibilitySpace
        {
            get
            {
                return _VisibilitySpace;
            }
            set
            {
                _VisibilitySpace = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => VisibilitySpace));
            }
        }

        private Visibility _VisibilityArea = Visibility.Hidden;
        public Visibility VisibilityArea
        {
            get
            {
                return _VisibilityArea;
            }
            set
            {
                _VisibilityArea = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => VisibilityArea));
            }
        }

        private bool _OutputSpacesParameter;
        public bool OutputSpacesParameter
        {
            get
            {
                return _OutputSpacesParameter;
            }
            set
            {
                _OutputSpacesParameter = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => OutputSpacesParameter));
            }
        }

        private bool _OutputSpacesNoParameter;
        public bool OutputSpacesNoParameter
        {
            get
            {
                return _OutputSpacesNoParameter;
            }
            set
            {
                _OutputSpacesNoParameter = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => OutputSpacesNoParameter));
            }
        }

        public ICommand PrevCommand
        {
            get;
            protected set;
        }

        public ICommand NextCommand
        {
            get;
            protected set;
        }

        public ICommand CancelCommand
        {
            get;
            protected set;
        }

        /// <summary>
        /// Callers fill this list one row at a time through AddItem. Nothing here removes rows.
        /// </summary>
        public List<SpatialItem> SpatialList { get; private set; }

        public vwmSelectSpatial(frmOutput parentWindow)
        {
            ParentWindow = parentWindow;
            SpatialList = new List<SpatialItem>();

            vwmSelectSpatial.Object = this;

            this.PrevCommand = new RelayCommand<string>(PrevExecute);
            this.NextCommand = new RelayCommand<string>(NextExecute);
            this.CancelCommand = new RelayCommand<string>(CancelExecute);
        }

        /// <summary>
        /// Moves the parent dialog back by clearing the active tab on its vwmOutput data context.
        /// </summary>
        private void PrevExecute(string args)
        {
            (ParentWindow.DataContext as vwmOutput).ActiveTab = null;
        }

        /// <summary>
        /// Sets the parent's active tab to whatever ParentWindow.Phase holds.
        /// </summary>
        private void NextExecute(string args)
        {
            (ParentWindow.DataContext as vwmOutput).ActiveTab = ParentWindow.Phase;
        }

        private void CancelExecute(string args)
        {
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }

        public SpatialItem AddItem()
        {
            SpatialItem item = new SpatialItem();
            SpatialList.Add(item);
            return item;
        }

        /// <summary>
        /// Built from a static method in the initializer, so the command holds no reference to this
        /// instance and resolves it through Object when run.
        /// </summary>
        public ICommand SelectionCheckedCommand
        {
            get;
            protected set;
        } = new RelayCommand<string>(SelectionChecked);


        /// <summary>
        /// Only a checked flag clears its siblings. Unchecking does nothing here, so all three main
        /// flags can be off at once. For example, with Rooms on, checking Spaces and passing
        /// "Spaces" sets Rooms and Areas false.
        /// </summary>
        static private void SelectionChecked(string item)
        {
            vwmSelectSpatial me = vwmSelectSpatial.Object;

            switch (item)
            {
                case "Rooms":
                    if (me.OutputRooms)
                    {
                        me.OutputSpaces = false;
                        me.OutputAreas = false;
                    }
                    break;
                case "Spaces":
                    if (me.OutputSpaces)
                    {
                        me.OutputRooms = false;
                        me.OutputAreas = false;
                    }
                    break;
                case "Areas":
                    if (me.OutputAreas)
                    {
                        me.OutputRooms = false;
                        me.OutputSpaces = false;
                    }
                    break;
                case "SpacesParameter":
                    if (me.OutputSpacesParameter)
                    {
                        me.OutputSpacesNoParameter = false;
                    }
                    break;
                case "SpacesNoParameter":
                    if (me.OutputSpacesNoParameter)
                    {
                        me.OutputSpacesParameter = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Rooms takes precedence over Spaces, and Spaces over Areas. In the area case at least one
        /// row must have OutputSpatial set, because First throws InvalidOperationException
        /// otherwise.
        /// </summary>
        public string GetSelectedAreaScheme()
        {
            string areaSchemeGuid = "";
            if (OutputRooms)
            {
                areaSchemeGuid = "Rooms";
            }
            else if (OutputSpaces)
            {
                // Spaces with neither parameter flag set still yields "Spaces_NoParameter",
                // because only OutputSpacesParameter is tested.
                if (OutputSpacesParameter)
                {
                    areaSchemeGuid = "Spaces";
                }
                else
                {
                    areaSchemeGuid = "Spaces_NoParameter";
                }
            }
            else
            {
                areaSchemeGuid = SpatialList.First(x => x.OutputSpatial).AreaSchemeGuid;
            }

            return areaSchemeGuid;
        }

        /// <summary>
        /// Rooms and spaces have no document path and return an empty string. Area selection has
        /// the same precondition as GetSelectedAreaScheme.
        /// </summary>
        public string GetSelectedDocumentPath()
        {
            string documentName = "";
            if (OutputRooms)
            {
                documentName = "";
            }
            else if (OutputSpaces)
            {
                documentName = "";
            }
            else
            {
                documentName = SpatialList.First(x => x.OutputSpatial).DocumentPath;
            }

            return documentName;
        }

        /// <summary>
        /// Reverses the Get methods: the three fixed keys select rooms or spaces, and any other
        /// string is treated as an area scheme GUID. When init is true it also defaults the space
        /// parameter option and prunes the row check marks.
        /// </summary>
        public void SetSelectedAreaScheme(string documentPath, string areaScheme, bool init)
        {
            switch (areaScheme)
            {
                case "Rooms":
                    OutputRooms = true;
                    if (init == true)
                    {
                        OutputSpacesParameter = true;
                        // With rows present, every row except the first is unchecked and the first
                        // keeps its state. With no rows, null is passed and nothing remains
                        // checked. For example, with three rows, rows 1 and 2 end unchecked.
                        SetOutputAreaScheme(SpatialList.Count > 0 ? SpatialList[0] : null);
                    }
                    break;
                case "Spaces":
                    OutputSpaces = true;
                    OutputSpacesParameter = true;
                    if (init == true)
                    {
                        SetOutputAreaScheme(SpatialList.Count > 0 ? SpatialList[0] : null);
                    }
                    break;
                case "Spaces_NoParameter":
                    OutputSpaces = true;
                    OutputSpacesNoParameter = true;
                    if (init == true)
                    {
                        SetOutputAreaScheme(SpatialList.Count > 0 ? SpatialList[0] : null);
                    }
                    break;
                default:
                    OutputAreas = true;
                    // A row matches only when both its document path and its GUID are equal to the
                    // saved pair.
                    SpatialItem item = SpatialList.FirstOrDefault(x => documentPath == x.DocumentPath && areaScheme == x.AreaSchemeGuid);
                    if (item != null)
                    { 
                        item.OutputSpatial = true; 
                        SetOutputAreaScheme(item);
                    }
                    else
                    {
                        // If no row matches, the method falls back to rooms with the same init
                        // value. The recursion ends there because the Rooms case never recurses,
                        // and the Rooms setter hides the area panel that OutputAreas had just
                        // shown.
                        OutputAreas = false;
                        SetSelectedAreaScheme("", "Rooms", init);
                    }

                    if (init == true)
                    {
                        OutputSpacesParameter = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Never changes the given item's own flag, only the others. Passing null therefore
        /// unchecks every row.
        /// </summary>
        public void SetOutputAreaScheme(SpatialItem item)
        {
            foreach (SpatialItem t in SpatialList)
            {
                if (t != item)
                {
                    t.OutputSpatial = false;
                }
            }
        }
    }

    /// <summary>
    /// One selectable area scheme row: it holds the document path and scheme GUID used for
    /// matching, display text, a check flag and a visibility switch.
    /// </summary>
    public class SpatialItem : INotifyPropertyChanged
    {
        // 表示切替用
        public bool Visibile { get; set; }

        /// <summary>
        /// Stored as the Visibile bool, so any value other than Visible is saved as false and reads
        /// back as Collapsed. Setting Hidden, for example, returns Collapsed.
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                return (Visibile == false) ? Visibility.Collapsed : Visibility.Visible;
            }

            set
            {
                Visibile = value == Visibility.Visible ? true : false;
                RaisePropertyChanged(PropertyHelper.GetName(() => Visibility));
            }
        }


        public string DocumentPath { get; set; } = "";
        private string _AreaSchemeGuid = "";
        /// <summary>
        /// Neither AreaSchemeGuid nor DocumentPath raises a notification. They serve as match keys
        /// rather than displayed values.
        /// </summary>
        public string AreaSchemeGuid
        {
            get
            {
                return _AreaSchemeGuid;
            }
            set
            {
                _AreaSchemeGuid = value;
            }
        }
        private string _Type = "";
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => Type));
            }
        }

        private string _Name = "";
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => Name));
            }
        }

        private string _AreaSchemeName = "";
        public string AreaSchemeName
        {
            get
            {
                return _AreaSchemeName;
            }
            set
            {
                _AreaSchemeName = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => AreaSchemeName));
            }
        }

        private bool _OutputSpatial;
        public bool OutputSpatial
        {
            get
            {
                return _OutputSpatial;
            }
            set
            {
                _OutputSpatial = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => OutputSpatial));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so the null check and the call use the same
            // delegate even if subscribers change in between.
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Unchecks every other row in the current page model and leaves the clicked row's flag as
        /// its binding set it.
        /// </summary>
        static private void OutSpatialChecked(SpatialItem args)
        {
            vwmSelectSpatial.Object.SetOutputAreaScheme(args);
        }

        /// <summary>
        /// Also created from a static method, so all rows share one command that reaches the page
        /// through vwmSelectSpatial.Object.
        /// </summary>
        public ICommand OutputSpatialCheckedCommand
        {
            get;
            protected set;
        } = new RelayCommand<SpatialItem>(OutSpatialChecked);
    }
}
