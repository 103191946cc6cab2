/*
 * Code-behind for the version information window; the constructor only builds the content defined
 * in XAML.
 */
using System;
using System.Windows;
using System.Windows.Input;

using WForm = System.Windows.Forms;

namespace SyraNex.Features.VersionInfo
{
    /// <summary>
    /// VesionInfoView.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionInfoView : Window
    {
        public VersionInfoView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // An exception raised while reading the modifier keys is shown in a plain message box
            // instead of leaving the mouse handler.
            try
            {
                if ((WForm.Control.ModifierKeys & WForm.Keys.Control) == WForm.Keys.Control)
                {
                }
            }
            catch (Exception df)
            {
                MessageBox.Show(df.Message);
            }
        }
    }
}
