/*
 * Code-behind for the ctrSelectSpatial user control, which only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ctrSelectSpatial.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrSelectSpatial : UserControl
    {
        public ctrSelectSpatial()
        {
            InitializeComponent();
        }
    }
}
