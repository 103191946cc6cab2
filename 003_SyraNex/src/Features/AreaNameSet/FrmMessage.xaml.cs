/*
 * Code-behind for the frmMessage WPF window; constructing it only builds the layout declared in
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Autodesk.Revit.UI;

namespace SyraNex.Features.AreaNameSet
{
    /// <summary>
    /// frmMessage.xaml の相互作用ロジック
    /// </summary>
    public partial class frmMessage
    {
        public frmMessage()
        {
            InitializeComponent();
        }
    }
}
