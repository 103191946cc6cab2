using Belnedex.Revit.Presentation.Models;
using System;

namespace Belnedex.Revit.Presentation.ViewModels
{
    /// <summary>
    /// The progress window's view model: the notices and the question its view answers.
    /// </summary>
    public class ProgressViewModel : ViewModelBase
    {
        public event Action<string> OkMessegner;

        public event Func<string, bool> YesOrNoMessenger;
    }
}
