/*
 * Models parameter definitions and the parameter values attached to elements. A Definition carries
 * an element id, a name, a group and a data type. VirtualDefinition is a definition with
 * DElementId.Unknown as its id, and it reports IsVirtual as true. DParameter holds the element id,
 * definition, key type info and add mode, and hands itself to an IParameterVisitor through Accept,
 * so callers can handle built-in and shared parameters without casting. Each concrete parameter
 * keeps one value object, and its runtime type is fixed when the parameter is constructed.
 */
using System;

using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Entities;

/// <summary>
/// パラメータ定義
/// </summary>
public class Definition
{
    public Definition(DElementId id, string name, string group, DomainParamDataType dataType)
    {
        Id = id;
        Name = name;
        ParameterGroup = group;
        ParameterDataType = dataType;
    }

    public DElementId Id { get; set; }
    /// <summary>
    /// Only VirtualDefinition overrides this, so true marks a definition that has no element id.
    /// </summary>
    public virtual bool IsVirtual => false;

    /// <summary>
    /// プロパティ名
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// パラメータグループ
    /// </summary>
    public string ParameterGroup { get; set; }

    /// <summary>
    /// データタイプ
    /// </summary>
    public DomainParamDataType ParameterDataType { get; set; }
}

public sealed class VirtualDefinition : Definition
{
    /// <summary>
    /// The base is always given DElementId.Unknown, so callers cannot supply an id for a virtual
    /// definition.
    /// </summary>
    public VirtualDefinition(string name, string group, DomainParamDataType dataType)
        : base(DElementId.Unknown, name, group,    dataType)
    {
    }
    public override bool IsVirtual => true;
}
public abstract class DParameter
{
    /// <summary>
    /// Double dispatch: each sealed subclass calls the Visit overload for its own type.
    /// </summary>
    public abstract void Accept(IParameterVisitor visitor);

    public DElementId RevitId { get; }
    public Definition Definition { get; }
    public ParameterTypeInfo KeyTypeInfo { get; }
    /// <summary>
    /// Both constructors overwrite this initializer, so the value always comes from the caller or
    /// from the copied parameter.
    /// </summary>
    public AddMode AddMode { get; set; } = AddMode.FamilyInstance;

    public DParameter(DElementId revitId, Definition definition, ParameterTypeInfo keyTypeInfo, AddMode addMode)
    {
        RevitId = revitId;
        Definition = definition;
        KeyTypeInfo = keyTypeInfo;
        AddMode = addMode;
    }

    /// <summary>
    /// コピーコンストラクタ
    /// </summary>
    /// <param name="other"></param>
    protected DParameter(DParameter other)
    {
        // Reads every member from other, so passing null throws a NullReferenceException.
        RevitId = other.RevitId;
        Definition = other.Definition;
        KeyTypeInfo = other.KeyTypeInfo;
        AddMode = other.AddMode;
    }

    /// <summary>
    /// Reads through Definition, so parameters that share one Definition instance also share its
    /// name.
    /// </summary>
    public string Name => Definition.Name;

    public override string ToString()
    {
        // Returns an empty string instead of null when the definition has no name.
        return Name ?? "";
    }
}

public sealed class DBuiltInParameter : DParameter
{
    private ValueObjectBase _value;
    public ValueObjectBase Value
    {
        get => _value; set
        {
            // Requires the exact same runtime type as the current value, so a different or derived
            // ValueObjectBase subclass throws an ArgumentException. A null value throws a
            // NullReferenceException at GetType.
            if (value.GetType() != _value.GetType())
            {
                throw new ArgumentException("型が異なります", nameof(value));
            }
            _value = value;
        }
    }

    /// <summary>
    /// Stores value without a type check, so the value given here sets the type the Value setter
    /// enforces from then on.
    /// </summary>
    public DBuiltInParameter(DElementId revitId, Definition definition, ParameterTypeInfo keyTypeInfo, ValueObjectBase value, AddMode addMode)
        : base(revitId, definition, keyTypeInfo, addMode)
    {
        _value = value;
    }

    /// <summary>
    /// コピーコンストラクタ
    /// </summary>
    /// <param name="other"></param>
    public DBuiltInParameter(DBuiltInParameter other)
        : base(other)
    {
        _value = other.Value;
    }

    /// <summary>
    /// Resolves to the DBuiltInParameter overload of Visit.
    /// </summary>
    public override void Accept(IParameterVisitor visitor)
    {
        visitor.Visit(this);
    }
}


public sealed class DSharedParameter : DParameter
{
    private ValueObjectBase _value;
    public ValueObjectBase Value
    {
        get => _value; set
        {
            // Same exact-type rule as the built-in parameter: the first value stored fixes the
            // type.
            if (value.GetType() != _value.GetType())
            {
                throw new ArgumentException("型が異なります", nameof(value));
            }
            _value = value;
        }
    }

    /// <summary>
    /// 共有パラメータのGUID（キー情報の GUID）
    /// </summary>
    public Guid GUID
    {
        get
        {
            // Takes the key string from the key type info. Guid.Parse throws if the key is null or
            // is not valid GUID text.
            KeyTypeInfo.GetKeyType(out var key);
            return Guid.Parse(key);
        }
    }

    public DSharedParameter(DElementId revitId, Definition definition, ParameterTypeInfo keyTypeInfo, ValueObjectBase value, AddMode addMode)
        : base(revitId, definition, keyTypeInfo, addMode)
    {
        _value = value;
    }

    /// <summary>
    /// コピーコンストラクタ
    /// </summary>
    /// <param name="other"></param>
    public DSharedParameter(DSharedParameter other)
        : base(other)
    {
        _value = other.Value;
    }

    /// <summary>
    /// Resolves to the DSharedParameter overload of Visit.
    /// </summary>
    public override void Accept(IParameterVisitor visitor)
    {
        visitor.Visit(this);
    }
}
