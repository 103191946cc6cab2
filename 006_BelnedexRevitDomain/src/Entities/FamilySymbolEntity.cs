/*
 * A family type with its Revit id, name, owning family and a parameter list that starts empty and
 * is filled by callers. Accept hands the visitor to each parameter in list order, so visiting
 * follows insertion order.
 */
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Entities
{
    public class FamilySymbolEntity
    {
        public FamilySymbolEntity(
            DElementId revitId,
            string symbolName,
            FamilyEntity family)
        {
            RevitId = revitId;
            Name = symbolName;
            Family = family;
            Parameters = [];
        }

        public DElementId RevitId { get; }

        public string Name { get; set; }

        public FamilyEntity Family { get; }

        public List<DParameter> Parameters { get; }

        public void Accept(IParameterVisitor visitor)
        {
            foreach (var param in Parameters)
            {
                param.Accept(visitor);
            }
        }
    }
}
