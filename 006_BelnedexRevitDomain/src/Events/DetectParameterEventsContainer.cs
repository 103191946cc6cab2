/*
 * Bundles the results of one parameter detection pass into a single EventArgs: missing parameters,
 * parameters whose values are changing, and excess parameters. The sequences are stored as given
 * and are not materialized, so a lazy query passed in runs again each time it is enumerated.
 */
using System.Collections.Generic;

using Belnedex.Revit.Domain.Events.Parameter;

namespace Belnedex.Revit.Domain.Events;

public class DetectParameterEventsContainer : System.EventArgs
{
    public IEnumerable<ParameterNotExistsEventArgs> ParameterNotExistsEvents { get; }
    public IEnumerable<ParameterValueChangingEventArgs> ParameterValueChangingEvents { get; }
    public IEnumerable<ParameterExcessFoundEventArgs> ParameterExcessFoundEvents { get; }


    /// <summary>
    /// No argument is checked, so a null sequence stays null.
    /// </summary>
    public DetectParameterEventsContainer(
        IEnumerable<ParameterNotExistsEventArgs> parameterNotExistsEvents,
        IEnumerable<ParameterValueChangingEventArgs> parameterValueChangingEvents,
        IEnumerable<ParameterExcessFoundEventArgs> parameterExcessFoundEvents)
    {
        ParameterNotExistsEvents = parameterNotExistsEvents;
        ParameterValueChangingEvents = parameterValueChangingEvents;
        ParameterExcessFoundEvents = parameterExcessFoundEvents;
    }
}
