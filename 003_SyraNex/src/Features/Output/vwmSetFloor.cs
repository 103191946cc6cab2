/*
 * Drives the wizard step that marks which levels are floors, which one is the ground floor, and
 * which floors are base floors that other floors copy from. vwmSetFloor owns an ordered list of
 * FloorListItem rows, each wrapping an EquipmentFloorListItem, and copies IsFloor and SelectedName
 * changes onto it. Rows call back into the dialog when their state changes. SelectedName and
 * IsBaseFloor changes make every row rebuild its base-floor choices, and IsBaseFloor changes also
 * recompute whether fitting copy may be enabled. Moving forward or back needs at least two rows
 * marked as floors. Next goes to the equipment-floor tab or the boundary tab, depending on
 * CustomAuthority, and Prev goes to the phase tab.
 */
using SyraNex.Features.Common;
using ElreTor;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;

namespace SyraNex.Features.Output
{
    public class vwmSetFloor : ViewModelBase
    {
        /// <summary>
        /// Owner for message boxes; its DataContext must be a vwmOutput, because navigation casts
        /// it.
        /// </summary>
        private frmOutput ParentWindow;
        #region Command privite
        public ICommand NextCommand { get; protected set; }
        public ICommand PrevCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }
        #endregion

        #region プロパティ

        /// <summary>
        /// Static, and reassigned by each constructor call, so it refers to the latest instance.
        /// </summary>
        public static vwmSetFloor Object { get; set; }

        /// <summary>
        /// Backing value for AllowFittingCopy; it starts false and becomes true only once
        /// SetAllowFittingCopy finds a base floor.
        /// </summary>
        public bool _AllowFittingCopy { get; set; }

        /// <summary>
        /// 取り合い複製時の部材仕上げを複製する
        /// </summary>
        public bool FittingCopy
        {
            get => _FittingCopy;

            set
            {
                _FittingCopy = value;
                RaisePropertyChanged(() => FittingCopy);
            }
        }
        /// <summary>
        /// 取り合い複製時の部材仕上げを複製するチェック可能かどうか
        /// </summary>
        public bool AllowFittingCopy
        {
            get => _AllowFittingCopy;

            set
            {
                _AllowFittingCopy = value;
                RaisePropertyChanged(() => AllowFittingCopy);
            }
        }

        /// <summary>
        /// Row order matters: BaseFloors and BaseFloorSelected treat rows by position, so rows must
        /// be added in the intended level order through AddItem.
        /// </summary>
        public List<FloorListItem> FloorList { get; set; } = new List<FloorListItem>();
        /// <summary>
        /// Backing value for FittingCopy; it starts checked (true).
        /// </summary>
        public bool _FittingCopy { get; set; } = true;

        #endregion

        #region イニシャライザ
        /// <summary>
        /// フロアダイアログビューモデル
        /// </summary>
        /// <param name="parentWindow"></param>
        public vwmSetFloor(frmOutput parentWindow)
        {
            ParentWindow = parentWindow;
            Object = this;
            NextCommand = new RelayCommand<string>(NextExecute);
            PrevCommand = new RelayCommand<string>(PrevExecute);
            CancelCommand = new RelayCommand<string>(CancelExecute);
        }
        #endregion

        /// <summary>
        /// 階リスト項目追加
        /// </summary>
        /// <param name="equipmentFloorListItem"></param>
        /// <returns></returns>
        public FloorListItem AddItem( EquipmentFloorListItem equipmentFloorListItem)
        {
            // Each row keeps a reference back to this dialog so it can trigger list-wide
            // refreshes; rows are appended in call order.
            FloorListItem floorListItem = new(this, equipmentFloorListItem);
            FloorList.Add(floorListItem);
            return floorListItem;
        }


        /// <summary>
        /// Counts the rows marked as floors. For example, with three rows and only one marked, the
        /// count is 1, so the warning appears and the tab does not change.
        /// </summary>
        private void NextExecute(string args)
        {
            int floorCount = 0;
            foreach (FloorListItem item in FloorList)
            {
                if (item.IsFloor)
                {
                    floorCount++;
                }
            }
            if (floorCount < 2)
            {
                MessageBox.Show(ParentWindow, "階のレベルは少なくとも2つ以上選択してください。", SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }
            // With the equipment-floor authority the wizard moves to the equipment-floor page;
            // otherwise it skips straight to the boundary page.
            if (CustomAuthority.Authority_EquipmentFloor)
            {
                ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.EquipmentFloor;
            }
            else
            {
                ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.Boundary;
            }
        }

        /// <summary>
        /// Applies the same two-floor minimum as NextExecute before going back to the phase page.
        /// </summary>
        private void PrevExecute(string args)
        {
            int floorCount = 0;
            foreach (FloorListItem item in FloorList)
            {
                if (item.IsFloor)
                {
                    floorCount++;
                }
            }
            if (floorCount < 2)
            {
                MessageBox.Show(ParentWindow, "階のレベルは少なくとも2つ以上選択してください。", SystemData.AppName, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }
            ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.Phase;
        }
        
        /// <summary>
        /// Setting DialogResult to false before Close makes ShowDialog on the window return false.
        /// </summary>
        private void CancelExecute(string args)
        {
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }

        /// <summary>
        /// リスト中の指定した項目以外の階のレベルのグランドフロアのチェックを外す
        /// </summary>
        /// <param name="item"></param>
        public void SetGroundFloor(FloorListItem item)
        {
            // Keeps the ground floor exclusive by clearing the flag on every other row; the given
            // row's own flag is left as the binding set it.
            foreach (FloorListItem fitem in FloorList)
            {
                if (fitem != item)
                {
                    fitem.IsGroundFloor = false;
                }
            }

        }
        /// <summary>
        /// リスト中の指定した階のレベルのuidと同じレベルの項目を取得する
        /// </summary>
        /// <param name="levelUid"></param>
        /// <returns></returns>
        public KeyValuePair<string, string> GetSameLevelItem(string levelUid)
        {
            // Starts as the default pair with a null Key, which is what callers get when no row
            // matches.
            KeyValuePair<string, string> result = new();
            foreach (FloorListItem item in FloorList)
            {
                // Matches against the level guids in the row's Names, but returns that row's
                // current SelectedName, so a caller holding an older level key is led to the level
                // the row now uses.
                KeyValuePair<string, string> element = item.Names.FirstOrDefault(x => x.Key == levelUid);
                if (element.Key != null)
                {
                    result = item.SelectedName;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 基準階指定リストの選択項目を更新する
        /// </summary>
        public void UpdateBaseFloors()
        {
            // Raising BaseFloors on every row makes bindings re-read it, and each read also resets
            // that row's SelectedBaseFloor.
            foreach (FloorListItem item in FloorList)
            {
                item.UpdateBaseFloors();
            }
        }

        /// <summary>
        /// 取り合い複製時の部材仕上げを複製するのチェックボックスをチェック可能かどうか
        /// </summary>
        public void SetAllowFittingCopy()
        {
            // Fitting copy is allowed when at least one row is a base floor; FittingCopy itself is
            // left unchanged.
            bool allowFittingCopy = false;
            foreach (FloorListItem item in FloorList)
            {
                if (item.IsBaseFloor)
                {
                    allowFittingCopy = true;
                    break;
                }
            }
            AllowFittingCopy = allowFittingCopy;
        }
    }

    /// <summary>
    /// One level row in the floor list. It shares state with its dialog, which it refreshes
    /// whenever a change affects other rows, and with an EquipmentFloorListItem, which receives the
    /// same IsFloor and SelectedName values.
    /// </summary>
    public class FloorListItem : INotifyPropertyChanged
    {
        public vwmSetFloor _vwmDialog;
        public EquipmentFloorListItem _EquipmentFloorListItem;
        /// <summary>
        /// Each array must have at least three entries, because Names reads index 1 as the display
        /// name and index 2 as the key.
        /// </summary>
        public List<string[]> _LevelGuids { get; set; } = new List<string[]>();

        public string _MainNames { get; set; } = "";
        public string _LinkNames { get; set; } = "";
        public string _Elevation = "";
        public bool _IsFloorOrg { get; set; } = false;
        public bool _IsFloor { get; set; } = false;
        public bool _IsGroundFloor { get; set; } = false;

        /// <summary>
        /// Starts as the default pair, whose Key and Value are null until a level is selected.
        /// </summary>
        public KeyValuePair<string, string> _SelectedName = new KeyValuePair<string, string>();

        public bool _EnabledIsBaseFloor { get; set; } = false;
        public bool _IsBaseFloor { get; set; } = false;
        public bool _AllowSelectBaseFloor { get; set; } = true;

        public List<string> _BaseFloors { get; set; } = new List<string>();
        public KeyValuePair<string, string> _SelectedBaseFloor = new KeyValuePair<string, string>();

        public EquipmentFloorListItem EquipmentFloorListItem => _EquipmentFloorListItem;

        /// <summary>
        /// メインファイルのレベル名
        /// </summary>
        public string MainNames
        {
            get => _MainNames;

            set
            {
                _MainNames = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => MainNames));
            }
        }

        /// <summary>
        /// リンクファイルのレベル名
        /// </summary>
        public string LinkNames
        {
            get => _LinkNames;

            set
            {
                _LinkNames = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => LinkNames));
            }
        }

        /// <summary>
        /// koukunsubaritomeguid,level name,level guidのリスト
        /// </summary>
        public List<KeyValuePair<string, string>> Names => _LevelGuids.Select(x => new KeyValuePair<string, string>(x[2], x[1])).ToList();

        /// <summary>
        /// 階の高さ
        /// </summary>
        public string Elevation
        {
            get => _Elevation;

            set
            {
                _Elevation = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => Elevation));
            }
        }

        public bool IsFloorOrg
        {
            get => _IsFloorOrg;

            set
            {
                _IsFloorOrg = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => IsFloorOrg));
            }
        }

        /// <summary>
        /// 階かどうか
        /// </summary>
        public bool IsFloor
        {
            get => _IsFloor;

            set
            {
                _IsFloor = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => IsFloor));
                // Turning a floor on re-enables the base-floor checkbox and selection; turning it
                // off clears all base-floor state.
                if (_IsFloor)
                {
                    AllowSelectBaseFloor = true;
                    EnabledIsBaseFloor = true;
                    _EquipmentFloorListItem.IsFloor = true;
                }
                else
                {
                    EnabledIsBaseFloor = false;
                    // This must run before AllowSelectBaseFloor is set to false, because the
                    // IsBaseFloor setter sets AllowSelectBaseFloor to true when it clears the
                    // flag.
                    IsBaseFloor = false;
                    AllowSelectBaseFloor = false;
                    // BaseFloors[0] is always the blank ("", "") entry, so this clears the
                    // selection; reading BaseFloors also refreshes the selection first, and this
                    // assignment then overwrites it.
                    SelectedBaseFloor = BaseFloors[0];
                    _EquipmentFloorListItem.IsFloor = false;
                }
            }
        }

        /// <summary>
        /// グランドフロアかどうか
        /// </summary>
        public bool IsGroundFloor
        {
            get => _IsGroundFloor;

            set
            {
                _IsGroundFloor = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => IsGroundFloor));
            }
        }

        /// <summary>
        /// 階の判定に使うレベルの名前を返す
        /// </summary>
        public KeyValuePair<string, string> SelectedName
        {
            get => _SelectedName;

            set
            {
                _SelectedName = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => SelectedName));
                // Every row is refreshed because a base floor's SelectedName appears as an option
                // in the other rows' BaseFloors lists.
                _vwmDialog.UpdateBaseFloors();
                _EquipmentFloorListItem.SelectedName = value;
            }
        }

        /// <summary>
        /// 基準階が使用可能かどうか
        /// </summary>
        public bool EnabledIsBaseFloor
        {
            get => _EnabledIsBaseFloor;

            set
            {
                _EnabledIsBaseFloor = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => EnabledIsBaseFloor));
            }
        }

        /// <summary>
        /// 基準階かどうか
        /// </summary>
        public bool IsBaseFloor
        {
            get => _IsBaseFloor;

            set
            {
                // The field is set before the refresh so the rebuilt lists already include or
                // exclude this row. A base floor cannot itself choose a base floor. Afterwards,
                // the dialog recomputes whether fitting copy is allowed.
                _IsBaseFloor = value;
                _vwmDialog.UpdateBaseFloors();
                AllowSelectBaseFloor = !_IsBaseFloor;
                RaisePropertyChanged(PropertyHelper.GetName(() => IsBaseFloor));
                _vwmDialog.SetAllowFittingCopy();
            }
        }

        /// <summary>
        /// 選択されている基準階
        /// </summary>
        public KeyValuePair<string, string> SelectedBaseFloor
        {
            get => _SelectedBaseFloor;

            set
            {
                _SelectedBaseFloor = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => SelectedBaseFloor));
            }
        }

        /// <summary>
        /// 基準階を選択できるかどうか
        /// </summary>
        public bool AllowSelectBaseFloor
        {
            get => _AllowSelectBaseFloor;

            set
            {
                _AllowSelectBaseFloor = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => AllowSelectBaseFloor));
            }
        }

        /// <summary>
        /// 選択可能な基準階のリスト
        /// </summary>
        public List<KeyValuePair<string, string>> BaseFloors
        {
            get
            {
                // The current selection is captured first, because the getter reassigns
                // SelectedBaseFloor below.
                KeyValuePair<string, string> currentItem = SelectedBaseFloor;
                List<KeyValuePair<string, string>> values = new();
                // Index 0 is always the blank choice; IsFloor and the fallbacks below rely on it.
                values.Add(new KeyValuePair<string, string>("", ""));

                bool enabled = false;

                //基準階の項目一括選択を追加
                foreach (FloorListItem item in _vwmDialog.FloorList)
                {
                    if (item.IsBaseFloor)
                    {
                        values.Add(item.SelectedName);
                        enabled = true;
                    }
                    if (item == this)
                    {
                        enabled = false;
                    }
                }
                if (enabled)
                {
                    values.Add(new KeyValuePair<string, string>("-1", "一括指定"));
                }

                //対象の項目が基準階なら初期化
                if (IsBaseFloor)
                {
                    SelectedBaseFloor = values[0];
                }
                else
                {
                    //選択した階のレベルと同じレベルの項目を探す
                    string currentKey = _vwmDialog.GetSameLevelItem(currentItem.Key).Key;
                    KeyValuePair<string, string> keyValues = values.FirstOrDefault(x => x.Key == currentKey);
                    if (keyValues.Key == null)
                    {
                        SelectedBaseFloor = values[0];
                    }
                    else
                    {
                        SelectedBaseFloor = keyValues;
                    }
                }

                return values;
            }
        }

        /// <summary>
        /// 基準階指定リストの選択項目を更新する
        /// </summary>
        public void UpdateBaseFloors()
        {
            // Only notification happens here; the list and the selection are rebuilt when a
            // binding reads BaseFloors.
            RaisePropertyChanged(PropertyHelper.GetName(() => BaseFloors));
        }



        /// <summary>
        /// The handlers are static and shared by all rows, so the affected row must be passed as
        /// the command parameter.
        /// </summary>
        public ICommand GroundFloorCheckedCommand { get; protected set; } = new RelayCommand<FloorListItem>(GroundFloorChecked);
        public ICommand BaseFloorSelectedCommand { get; protected set; } = new RelayCommand<FloorListItem>(BaseFloorSelected);


        public FloorListItem(vwmSetFloor vwmDialog, EquipmentFloorListItem equipmentItem)
        {
            _vwmDialog = vwmDialog;
            _EquipmentFloorListItem = equipmentItem;
        }

        #region プロパティ変更通知
        /// <summary>
        /// 必要なプロパティの値が更新された時に呼ばれる
        /// プロパティの値が更新されてもリストボックスの表示は直接バインドしているプロパティが更新さないと変わらない
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// プロパティが更新したことを伝える
        /// </summary>
        /// <param name="propertyName"></param>
        protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion

        /// <summary>
        /// 階のグランドフロアのチェック状態が切り替わったときに呼ばれるメソッド
        /// </summary>
        /// <param name="args"></param>
        private static void GroundFloorChecked(FloorListItem args)
        {
            // The row passed as the parameter stays as it is, and every other row loses its
            // ground-floor flag.
            args._vwmDialog.SetGroundFloor(args);
        }

        /// <summary>
        /// 階の基準階の選択項目が切り替わったときに呼ばれるメソッド
        /// リスト項目のキーが"-1"のとき（一括指定のとき）、
        /// その項目以降で最初に見つかる基準階の項目を探し、
        /// その項目から基準階の項目の手前までの項目に
        /// その基準階を選択させる
        /// </summary>
        /// <param name="args"></param>
        private static void BaseFloorSelected(FloorListItem args)
        {
            // Only the bulk option ("-1") does anything. The first scan finds this row's index,
            // then the first base-floor row at or after it; if this row is itself a base floor,
            // nothing changes. If no base floor follows, nothing changes and "-1" stays selected.
            if ("-1" == args.SelectedBaseFloor.Key)
            {
                //対象の項目位置
                int itemIndex = -1;
                //一括指定の元項目のインデックス
                int referenceIndex = -1;
                //基準階の項目を探す
                for (int i = 0; i < args._vwmDialog.FloorList.Count; i++)
                {
                    if (args._vwmDialog.FloorList[i] == args)
                    {
                        itemIndex = i;
                    }
                    if (-1 < itemIndex)
                    {
                        if (args._vwmDialog.FloorList[i].IsBaseFloor)
                        {
                            referenceIndex = i;
                            break;
                        }
                    }
                }
                if (-1 < referenceIndex)
                {
                    bool enabled = false;
                    // Copies the reference row's SelectedName onto every row from this one up to,
                    // but not including, the reference row. For example, choosing bulk on row 1
                    // with row 3 as the base floor sets rows 1 and 2 to row 3's level, which
                    // replaces the "-1" on row 1.
                    for (int i = 0; i < args._vwmDialog.FloorList.Count; i++)
                    {
                        if (args._vwmDialog.FloorList[i] == args)
                        {
                            enabled = true;
                        }
                        if (i == referenceIndex)
                        {
                            break;
                        }
                        if (enabled)
                        {
                            args._vwmDialog.FloorList[i].SelectedBaseFloor = args._vwmDialog.FloorList[referenceIndex].SelectedName;
                        }
                    }
                }
            }
        }
    }
}
