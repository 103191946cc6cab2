/*
 * Backs the phase step of the output wizard: it keeps a list of ProjectPhaseItem rows, added one
 * at a time through AddItem, that the user marks for output. Prev moves to the spatial tab and
 * Next to the floor tab, with no validation, and Cancel closes the window with a false
 * DialogResult. PhaseGuids returns the guids of the marked rows that belong to one document path.
 */
using SyraNex.Features.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

namespace SyraNex.Features.Output
{
    public class vwmSetPhase : ViewModelBase
    {
        /// <summary>
        /// Owner window; its DataContext must be a vwmOutput, because navigation casts it.
        /// </summary>
        private frmOutput ParentWindow;

        #region Command privite
        public ICommand PrevCommand { get; protected set; }
        public ICommand NextCommand { get; protected set; }
        public ICommand CancelCommand { get; protected set; }
        #endregion


        /// <summary>
        /// Static, and reassigned by each constructor call, so it refers to the latest instance.
        /// </summary>
        public static vwmSetPhase Object { get; set; }

        #region プロパティ
        public List<ProjectPhaseItem> ProjectPhaseList { get; private set; }

        #endregion

        #region イニシャライザ
        /// <summary>
        /// フェーズダイアログビューモデル
        /// </summary>
        /// <param name="parentWindow"></param>
        public vwmSetPhase(frmOutput parentWindow)
        {
            ParentWindow = parentWindow;
            ProjectPhaseList = new List<ProjectPhaseItem>();
            Object = this;
            PrevCommand = new RelayCommand<string>(PrevExecute);
            NextCommand = new RelayCommand<string>(NextExecute);
            CancelCommand = new RelayCommand<string>(CancelExecute);
        }
        #endregion

        private void PrevExecute(string args)
        {
            ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.Spatial;
        }

        private void NextExecute(string args)
        {
            ((vwmOutput)ParentWindow.DataContext).ActiveTab = ParentWindow.Floor;
        }

        private void CancelExecute(string args)
        {
            // Setting DialogResult to false before Close makes ShowDialog on the window return
            // false.
            ParentWindow.DialogResult = false;
            ParentWindow.Close();
        }


        /// <summary>
        /// 項目追加
        /// </summary>
        /// <returns></returns>
        public ProjectPhaseItem AddItem()
        {
            ProjectPhaseItem item = new ProjectPhaseItem();
            ProjectPhaseList.Add(item);
            return item;
        }
        /// <summary>
        /// 配置対象フェーズのフェーズguidリストを返す
        /// </summary>
        /// <param name="documentPath"></param>
        /// <returns></returns>
        public List<string> PhaseGuids(string documentPath)
        {
            List<string> values = new();
            // Rows are filtered by exact DocumentPath match and the OutputPhase flag; because
            // OutputPhase defaults to true, rows nobody has unchecked are included. No matching
            // rows yields an empty list.
            foreach (ProjectPhaseItem phase in ProjectPhaseList.Where(x => x.DocumentPath == documentPath && x.OutputPhase))
            {
                values.Add(phase.PhaseGuid);
            }
            return values;
        }
    }

    /// <summary>
    /// One phase row: DocumentPath says which document it belongs to, PhaseGuid identifies the
    /// phase, and OutputPhase says whether PhaseGuids returns it.
    /// </summary>
    public class ProjectPhaseItem : INotifyPropertyChanged
    {
        #region 内部設定値

        public string DocumentPath { get; set; } = "";

        #endregion 内部設定値

        #region メンバー変数

        /// <summary>
        /// Setting this directly raises no change event; only the Visibility setter notifies.
        /// </summary>
        public bool Visibile { get; set; } = false;
        public Visibility Visibility
        {
            // Maps false to Hidden rather than Collapsed, so a hidden row still keeps its layout
            // space.
            get => Visibile ? Visibility.Visible : Visibility.Hidden;

            set
            {
                // Any value other than Visible, Collapsed included, stores false, and reading it
                // back then returns Hidden.
                Visibile = (value == Visibility.Visible);
                RaisePropertyChanged(PropertyHelper.GetName(() => Visibility));
            }
        }
        /// <summary>
        /// フェーズのguid
        /// </summary>
        public string PhaseGuid
        {
            get => _PhaseGuid;

            // The guid is stored without a change event, because it only feeds PhaseGuids.
            set
            {
                _PhaseGuid = value;
            }
        }
        private string _PhaseGuid = "";

        public string Name
        {
            get => _Name;

            set
            {
                _Name = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => Name));
            }
        }
        private string _Name = "";

        public string PhaseName
        {
            get => _PhaseName;

            set
            {
                _PhaseName = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => PhaseName));
            }
        }
        private string _PhaseName = "";

        /// <summary>
        /// 配置対象フェーズとするかどうか
        /// </summary>
        public bool OutputPhase
        {
            get => _OutputPhase;

            set
            {
                _OutputPhase = value;
                RaisePropertyChanged(PropertyHelper.GetName(() => OutputPhase));
            }
        }
        /// <summary>
        /// Defaults to true, so every newly added phase is selected for output until it is
        /// unchecked.
        /// </summary>
        private bool _OutputPhase = true;
        #endregion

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
    }
}
