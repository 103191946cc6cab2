/*
 * Closes itself on request from a ResourceViewModel: the load handler subscribes to its close
 * request when DataContext holds that type, the unload handler unsubscribes, and closing sets a
 * positive dialog result.
 */
using Belnedex.Revit.Presentation.ViewModels;
using System.Windows;

namespace Belnedex.Revit.Presentation.Views
{
    /// <summary>
    /// ResourceView.xaml の相互作用ロジック
    /// </summary>
    public partial class ResourceView : Window
    {
        private ResourceViewModel _viewModel;

        public ResourceView()
        {
            InitializeComponent();
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            //ViewModelの取得を試みる
            _viewModel = DataContext as ResourceViewModel;
            if (_viewModel != null)
            {
                _viewModel.RequestClose += WindowClosed;
            }
        }

        private void this_Unloaded(object sender, RoutedEventArgs e)
        {
            //プロパティの解放
            if (_viewModel != null)
            {
                _viewModel.RequestClose -= WindowClosed;
            }
        }

        /// <summary>
        /// Called from the view model's close request. DialogResult can only be set on a window
        /// shown with ShowDialog, and otherwise WPF throws InvalidOperationException.
        /// </summary>
        private void WindowClosed()
        {
            //ダイアログサインをOKにして閉じる
            DialogResult = true;
            Close();
        }
    }
}
