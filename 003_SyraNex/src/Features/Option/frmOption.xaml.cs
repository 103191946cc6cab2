/*
 * Code-behind for the obsolete options window, which only loads its XAML-defined content.
 */
using System.Windows;

namespace SyraNex.Features.Option
{
    /// <summary>
    /// frmOption.xaml の相互作用ロジック
    /// </summary>
    [System.Obsolete("削除予定")]
    public partial class frmOption : Window
    {
        public frmOption()
        {
            InitializeComponent();
        }
    }
}
