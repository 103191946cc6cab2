/*
 * Event data for a parameter whose value is about to change, carrying its key type info and the
 * value object.
 */
using System;

using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Events.Parameter;

public class ParameterValueChangingEventArgs : EventArgs
{
    public ParameterTypeInfo KeyTypeInfo { get; }
    public ValueObjectBase VO { get; }

    /// <exception cref="ArgumentException"></exception>
    public ParameterValueChangingEventArgs(ParameterTypeInfo keyTypeInfo, ValueObjectBase vo)
    {
        // Rejects key type info that is neither built-in nor shared.
        if (!keyTypeInfo.IsBuiltIn && !keyTypeInfo.IsShared)
        {
            throw new ArgumentException("GUIDとBIPKeyのどちらかは必須");
        }
        KeyTypeInfo = keyTypeInfo;
        VO = vo;
    }
}
