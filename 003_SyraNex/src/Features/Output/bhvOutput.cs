/*
 * Attaches the shared window behaviour to the output window frmOutput.
 */
using System.Windows;
using SyraNex.Features.Common;

namespace SyraNex.Features.Output
{
    public class bhvOutput : WindowBehavior<frmOutput>
    {
    }
}
