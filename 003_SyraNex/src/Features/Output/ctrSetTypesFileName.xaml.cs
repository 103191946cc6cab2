/*
 * Code-behind for the ctrSetTypesFileName user control, which only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ctrSetTypesFileName.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrSetTypesFileName : UserControl
    {
        public ctrSetTypesFileName()
        {
            InitializeComponent();
        }
    }
}
