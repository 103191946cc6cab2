/*
 * Code-behind for the frmCheckMessage window; it only loads the XAML-defined content.
 */
using System.Windows;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// frmCheckMessage.xaml の相互作用ロジック
    /// </summary>
    public partial class frmCheckMessage : Window
    {
        public frmCheckMessage()
        {
            InitializeComponent();
        }
    }
}
