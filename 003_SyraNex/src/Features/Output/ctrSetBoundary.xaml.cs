/*
 * Code-behind for the ctrSetBoundary user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ctrSetBoundary.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrSetBoundary : UserControl
    {
        public ctrSetBoundary()
        {
            InitializeComponent();
        }
    }
}
