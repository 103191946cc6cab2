/*
 * Decides whether an existing family symbol matches a wanted type. The names must be equal
 * ignoring case, and a parameter-detecting visitor run over the symbol must report no
 * value-changing event for the checked parameters.
 */
using Belnedex.Extensions;
using Belnedex.Revit.Domain.Events.Parameter;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.Parameter;

namespace Belnedex.Revit.Domain.Services.FamilySymbol;

public class TypeParametersEqualSelector : IFamilySymbolEqualSelector, IEquatable<FamilySymbolEntity>
{
    private readonly string _name;
    private readonly IEnumerable<DParameter> _checkParameters;

    public TypeParametersEqualSelector(string name, IEnumerable<DParameter> checkParameters)
    {
        _name = name;
        _checkParameters = checkParameters;
    }

    public string SymbolName => _name;

    public bool Equals(FamilySymbolEntity? other)
    {
        if(other == null) return false;

        if (_name.Equals(other.Name, StringComparison.OrdinalIgnoreCase) == false) return false;

        var visitor = new DetectParameterVisitor(_checkParameters);
        other.Accept(visitor);

        // Any pending ParameterValueChangingEventArgs means a checked value would have to change,
        // so the symbol is not treated as equal.
        return visitor.GetPendingEvents()
            .Any(e => e is ParameterValueChangingEventArgs)
            .Not();
    }
}
