namespace SyraNex.Features.AreaNameSet
{
    /// <summary>
    /// ctrSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class ctrSetting
    {
        public ctrSetting()
        {
            // InitializeComponent loads the XAML, so named elements of the control are null until
            // it has run.
            InitializeComponent();
        }
    }
}
