/*
 * Code-behind for the frmOutput window, which only loads its XAML-defined content.
 */
using System.Windows;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// frmOutput.xaml の相互作用ロジック
    /// </summary>
    public partial class frmOutput : Window
    {
        public frmOutput()
        {
            InitializeComponent();
        }
    }
}
