namespace SyraNex.Features.AreaNameSet
{
    /// <summary>
    /// ctrProgress.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrProgress
    {
        public ctrProgress()
        {
            // InitializeComponent loads the XAML, so named elements of the control are null until
            // it has run.
            InitializeComponent();
        }
    }
}
