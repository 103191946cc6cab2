/*
 * Backs the phase step of a tabbed output dialog. The Prev and Next commands switch the ActiveTab
 * of the parent's vwmOutput to the Spatial or Floor tab, and Cancel closes the parent with a false
 * dialog result. Callers fill ProjectPhaseList through AddItem and later query it with PhaseGuids.
 * The static Object property exposes the most recently constructed instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyraNex
{
    /// <summary>
    /// SyraNex 相　部屋データ出力設定
    /// フェーズの設定を行うダイアログのビューモデルクラス
    /// </summary>
    public class vwmSetPhase : ViewModelBase
    {
        /// <summary>
        /// 親ウィンドウ
        /// </summary>
        private frmOutput ParentWindow;


        /// <summary>
        /// ビューモデルのインスタンス
        /// </summary>
        public static vwmSetPhase Object { get; set; }


        /// <summary>
        /// フェーズの設定情報のリスト
        /// </summary>
        public List<ProjectPhaseItem> ProjectPhaseList { get; private set; }


        /// <summary>
        /// コマンド
        /// </summary>
        public System.Windows.Input.ICommand PrevCommand { get; protected set; }
        public System.Windows.Input.ICommand NextCommand { get; protected set; }
        public System.Windows.Input.ICommand CancelCommand { get; protected set; }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentWindow"></param>
        public vwmSetPhase(frmOutput parentWindow) : base()
        {
            ParentWindow = parentWindow;

            ProjectPhaseList = new List<ProjectPhaseItem>();

            // Each construction overwrites Object, so only the latest instance is reachable
            // through it.
            Object = this;

            // Each RelayCommand passes its string argument to the handler, but none of the
            // handlers reads it.
            PrevCommand = new RelayCommand<string>(PrevExecute);
            NextCommand = new RelayCommand<string>(NextExecute);
            CancelCommand = new RelayCommand<string>(CancelExecute);
        }


        /// <summary>
        /// 「戻る」ボタンのイベントハンドラ
        /// </summary>
        /// <param name="args"></param>
        private void PrevExecute(String args)
        {
            ((vwmOutput)(ParentWindow.DataContext)).ActiveTab = ParentWindow.Spatial;
        }


        /// <summary>
        /// 「次へ」ボタンのイベントハンドラ
        /// </summary>
        /// <param name="args"></param>
        private void NextExecute(String args)
        {
            ((vwmOutput)(ParentWindow.DataContext)).ActiveTab = ParentWindow.Floor;
        }


        /// <summary>
        /// 「キャンセル」ボタンのイベントハンドラ
        /// </summary>
        /// <param name="args"></param>
        private void CancelExecute(String args)
        {
            // The false dialog result tells the code that opened the parent window that output was
            // cancelled, and the window is then closed.
            this.ParentWindow.DialogResult = false;
            this.ParentWindow.Close();
        }


        /// <summary>
        /// 設定情報をリストに追加する
        /// </summary>
        public ProjectPhaseItem AddItem()
        {
            // The new item starts empty. The caller fills it through the returned reference, and
            // it stays in the list for PhaseGuids.
            ProjectPhaseItem item = new ProjectPhaseItem();
            ProjectPhaseList.Add(item);

            return item;
        }


        /// <summary>
        /// ドキュメントパスが同じ出力対象フェーズのGUIDを取得する
        /// </summary>
        /// <param name="documentPath">ドキュメントパス</param>
        /// <returns></returns>
        public List<string> PhaseGuids(string documentPath)
        {
            // Selects items whose DocumentPath equals documentPath exactly and whose OutputPhase
            // is set, keeping list order and any duplicates. For example, two items for the same
            // path with only one marked for output yield a single GUID, and no match yields an
            // empty list.
            List<string> phaseIds = new List<string>();

            // 出力対象フェーズのGUIDを取得する
            foreach (ProjectPhaseItem item in ProjectPhaseList.Where(x => x.DocumentPath == documentPath && x.OutputPhase))
            {
                phaseIds.Add(item.PhaseGuid);
            }
            return phaseIds;
        }
    }
}
