/*
 * Specializes the shared window behavior for frmOutputTypes, adding no members.
 */
using System.Windows;
using SyraNex.Features.Common;

namespace SyraNex.Features.Output
{
    public class bhvOutputTypes : WindowBehavior<frmOutputTypes>
    {
    }
}
