/*
 * Code-behind for the ctrSetFileName user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ctrSetFileName.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrSetFileName : UserControl
    {
        public ctrSetFileName()
        {
            InitializeComponent();
        }
    }
}
