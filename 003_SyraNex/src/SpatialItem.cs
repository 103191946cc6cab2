/*
 * Holds one spatial entry (document path, area scheme GUID and name, type, name, output flag) for
 * data binding. Most setters raise PropertyChanged so a bound view refreshes. Checking the output
 * box runs OutputSpatialCheckedCommand, which passes this item to
 * vwmSelectSpatial.Object.SetOutputAreaScheme.
 */
using Autodesk.Revit.DB;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace SyraNex
{
    public class SpatialItem : INotifyPropertyChanged
    {
        /// <summary>
        /// ドキュメントパス
        /// </summary>
        public string DocumentPath { get; set; } = String.Empty;

        /// <summary>
        /// 可視
        /// </summary>
        public bool Visibile { get; set; }

        /// <summary>
        /// 表示
        /// </summary>
        public Visibility Visibility
        {
            get
            {
                // Any false value maps to Hidden rather than Collapsed, so a hidden row still
                // keeps its layout space.
                return Visibile ? Visibility.Visible : Visibility.Hidden;
            }
            set
            {
                // Only Visible counts as shown: setting Hidden or Collapsed both store false, and
                // the getter then returns Hidden even after Collapsed was set.
                Visibile = (value == Visibility.Visible);
                // Changes made through the Visibile property directly raise no notification, so a
                // bound view updates only when it sets this property.
                RaisePropertyChanged(PropertyHelper.GetName(() => Visibility));
            }
        }

        /// <summary>
        /// AreaSchemeGuid
        /// </summary>
        private string _AreaSchemeGuid = string.Empty;
        /// <summary>
        /// AreaSchemeGuid取得・設定
        /// </summary>
        public string AreaSchemeGuid
        {
            get
            {
                return _AreaSchemeGuid;
            }
            set
            {
                // Unlike the other setters, this one raises no PropertyChanged, so bound views do
                // not see GUID changes.
                _AreaSchemeGuid = value;
            }
        }

        /// <summary>
        /// 種別
        /// </summary>
        private string _Type = string.Empty;
        /// <summary>
        /// 種別取得・設定
        /// </summary>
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

        /// <summary>
        /// 室名称
        /// </summary>
        private string _Name = string.Empty;
        /// <summary>
        /// 室名称取得・設定
        /// </summary>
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

        /// <summary>
        /// 面積スキーム名
        /// </summary>
        private string _AreaSchemeName = string.Empty;
        /// <summary>
        /// 面積スキーム名取得・設定
        /// </summary>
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

        /// <summary>
        /// 出力面積スキーム
        /// </summary>
        private bool _OutputSpatial = false;
        /// <summary>
        /// 出力面積スキーム取得・設定
        /// </summary>
        public bool OutputSpatial
        {
            get
            {
                return _OutputSpatial;
            }
            set
            {
                _OutputSpatial = value;
                // Raising this notifies the view of the flag change; passing the item to the
                // selection logic happens through OutputSpatialCheckedCommand instead.
                RaisePropertyChanged(PropertyHelper.GetName(() => OutputSpatial));
            }
        }

        /// <summary>
        /// 面積一覧出力チェック時コマンド
        /// </summary>
        public ICommand OutputSpatialCheckedCommand { get; protected set; } = new RelayCommand<SpatialItem>(OutSpatialChecked);
        /// <summary>
        /// 面積スキーム出力コマンド処理
        /// </summary>
        /// <param name="args"></param>
        private static void OutSpatialChecked(SpatialItem args)
        {
            // The handler is static and works only on the command parameter, so the binding must
            // pass this SpatialItem as that parameter.
            vwmSelectSpatial.Object.SetOutputAreaScheme(args);
        }

        /// <summary>
        /// プロパティ変更イベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// プロパティ変更通知処理
        /// </summary>
        /// <param name="propertyName"></param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // PropertyChanged stays null until a handler subscribes, so the check prevents a
            // NullReferenceException before the item is bound.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
