/*
 * Code-behind for the ctrSetFloor user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ctrSetFloor.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrSetFloor : UserControl
    {
        public ctrSetFloor()
        {
            InitializeComponent();
        }
    }
}
