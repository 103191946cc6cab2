/*
 * Event data for a parameter detected as not referenceable. Unlike the other parameter events, it
 * accepts key type info of any kind without validation.
 */
using System;

using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Events.Parameter;

/// <summary>
/// パラメータが参照不可と検出
/// </summary>
public class ParameterNotExistsEventArgs : EventArgs
{
    public ParameterTypeInfo KeyTypeInfo { get; }
    public ValueObjectBase VO { get; }

    public ParameterNotExistsEventArgs(ParameterTypeInfo keyTypeInfo, ValueObjectBase vo)
    {
        KeyTypeInfo = keyTypeInfo;
        VO = vo;
    }
}
