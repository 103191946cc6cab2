/*
 * Revit external command that opens a modal list view of family instances for the active project
 * document. Execute builds a query container plus space and floor finders bound to that document.
 * It also creates an option repository shared by the host offset calculator and the view model,
 * then shows the view owned by Revit's main window. IsCommandAvailable enables the command only
 * when an active, non-family document exists.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Belnedex.Revit.Domain.Repositories;
using Belnedex.Revit.Domain.Services.Location;
using Belnedex.Revit.Domain.Services.Queries;
using Belnedex.Revit.Infrastructure.Common.BlprModels;
using Belnedex.Revit.Infrastructure.Revit.Logics;
using Belnedex.Revit.Infrastructure.Revit.Services.Location;
using Belnedex.Revit.Presentation.ViewModels;
using Belnedex.Revit.Presentation.Views;
using SyraNex.Features.Option;

namespace SyraNex.PrivateFeatures
{
    /// <summary>
    /// Revitリボンに配置する「室・機器一覧」ボタンのコマンドクラスです。
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class FamilyInstanceListCommand : IExternalCommand, IExternalCommandAvailability
    {
        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <param name="commandData"> Revitコマンド古典データ。 </param>
        /// <param name="message"> 失敗した場合に表示するエラーメッセージ。 </param>
        /// <param name="elements"> 処理終了後に取り出せるように用意された要素セット。 </param>
        /// <returns> 結果を表す<see cref="Result"/>。 </returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // ActiveUIDocument is dereferenced without a check; IsCommandAvailable keeps the
            // command disabled while it is null.
            Document doc = commandData.Application.ActiveUIDocument.Document;
            //ドキュメント以下の要素リポジトリを初期化
            QueryContainerBase queryContainer = new BlprQueryContainer(new BIPKeyFactory());
            ISpaceFinder spaceFinder = new SpaceFinder(doc);
            IFloorFinder floorFinder = new FloorFinder(doc);
            IOptionEntityRepository optionEntityRepository = new SysemDataOptionRepository();
            // The same repository instance goes to both the calculator and the view model, so both
            // read options from one source.
            IHostOffsetCalculator hostOffsetCalculator = new HostOffsetCalculator(optionEntityRepository);

            // ビューを生成
            InstanceLocationView view = new InstanceLocationView { DataContext = new InstanceLocationViewModel(queryContainer, hostOffsetCalculator, spaceFinder, floorFinder, optionEntityRepository) };
            // Owning the view by Revit's main window keeps the dialog above Revit while ShowDialog
            // blocks.
            new System.Windows.Interop.WindowInteropHelper(view).Owner = commandData.Application.MainWindowHandle;

            // WPFを表示
            view.ShowDialog();

            // The result is Succeeded however the dialog is closed.
            return Result.Succeeded;
        }

        /// <summary>
        /// コマンドを有効化するかどうかを判定する
        /// </summary>
        /// <param name="applicationData">アプリケーション</param>
        /// <param name="selectedCategories">選択されたカテゴリのセット</param>
        /// <returns>有効化フラグ</returns>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            //アクティブなドキュメントがない場合は無効
            if (applicationData.ActiveUIDocument == null) return false;

            //アクティブドキュメントがファミリドキュメントの場合は無効
            return !(applicationData.ActiveUIDocument.Document.IsFamilyDocument);
        }
    }
}
