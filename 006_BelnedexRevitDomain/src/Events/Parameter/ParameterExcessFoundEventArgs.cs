/*
 * Event data for a parameter found in excess on a family, pairing its key type info with its value
 * object.
 */
using System;

using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Events.Parameter;

/// <summary>
/// Familyにパラメータが余分にあると検出しています。
/// </summary>
public class ParameterExcessFoundEventArgs : EventArgs
{
    public ParameterTypeInfo KeyTypeInfo { get; }
    public ValueObjectBase VO { get; }

    /// <exception cref="ArgumentException"></exception>
    public ParameterExcessFoundEventArgs(ParameterTypeInfo keyTypeInfo, ValueObjectBase vo)
    {
        // The key must identify a built-in or a shared parameter; any other key kind throws an
        // ArgumentException.
        if (!keyTypeInfo.IsBuiltIn && !keyTypeInfo.IsShared)
        {
            throw new ArgumentException("GUIDとBIPKeyのどちらかは必須");
        }
        KeyTypeInfo = keyTypeInfo;
        VO = vo;
    }
}
