/*
 * Adds needed shared parameters to a family when an event fires. Handle takes only a FamilyEntity
 * as the sender and passes it, with the parameter set, to one FamilyParameterAdder built from the
 * repository, returning the updated entity.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Events;
using Belnedex.Revit.Infrastructure.Revit.Services.Family;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;
using System;
using System.Collections.Generic;

namespace Belnedex.Revit.Infrastructure.Revit.EventHandlers
{
    public class NeededParameterHandler : INeededParameterHandler
    {
        private readonly FamilyParameterAdder _adder;

        public NeededParameterHandler(ExternalDefinitionRepository repository)
        {
            _adder = new FamilyParameterAdder(repository);
        }

        public FamilyEntity Handle(object sender, ISet<DSharedParameter> neededParameters)
        {
            if (sender is FamilyEntity family)
            {
                return _adder.AddParameters(family, neededParameters);
            }

            // Any other sender type, null included, ends here with an exception instead of being
            // ignored.
            throw new InvalidCastException("sender は想定外の発火元です.");
        }
    }
}
