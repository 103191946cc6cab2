/*
 * Code-behind for the ctrSetPhase user control; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// ctrSetPhase.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrSetPhase : UserControl
    {
        public ctrSetPhase()
        {
            InitializeComponent();
        }
    }
}
