/*
 * Handles an event carrying TEventArgs and returns a FamilySymbolEntity.
 */
using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Events
{
    public interface IDetectParameterEventHandler<TEventArgs> where TEventArgs : EventArgs
    {
        FamilySymbolEntity Handle(object sender, TEventArgs e);
    }
}
