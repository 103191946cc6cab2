/*
 * Code-behind for the frmOutputTypes window; it only loads the XAML-defined content.
 */
using System.Windows;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// frmOutputTypes.xaml の相互作用ロジック
    /// </summary>
    public partial class frmOutputTypes : Window
    {
        public frmOutputTypes()
        {
            InitializeComponent();
        }
    }
}
