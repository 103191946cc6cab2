/*
 * Code-behind for the ctrSetEquipmentFloor user control, which only loads its XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ctrSetEquipmentFloor.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrSetEquipmentFloor : UserControl
    {
        public ctrSetEquipmentFloor()
        {
            InitializeComponent();
        }
    }
}
