/*
 * Code-behind for the ctrProgress user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ctrProgress.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrProgress : UserControl
    {
        public ctrProgress()
        {
            InitializeComponent();
        }
    }
}
