/*
 * Builds the ParameterTypeInfo key for a parameter DTO. A non-blank BIPKey is turned into a BIPKey
 * through the injected factory, and the GUID and name are passed through unchanged.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Logics;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Parameter;

/// <summary>
/// ParameterDto からパラメータのキー情報を作る
/// </summary>
public class ParameterTypeInfoResolver
{
    private readonly IBIPKeyFactory _bipKeyFactory;

    public ParameterTypeInfoResolver(IBIPKeyFactory bipKeyFactory)
    {
        _bipKeyFactory = bipKeyFactory;
    }

    public ParameterTypeInfo Create(ParameterDto dto)
    {
        // BIPKey の書かれたものは組込み、書かれていないものは GUID か名前で判別される
        var bipKey = string.IsNullOrWhiteSpace(dto.BIPKey) ? BIPKey.Default : _bipKeyFactory.Create(dto.BIPKey);
        return ParameterTypeInfo.Create(bipKey, dto.GUID, dto.Name);
    }
}
