using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.FamilySymbol
{
    /// <summary>
    /// FamilySymbol複製.
    /// </summary>
    public interface IFamilySymbolDuplicator
    {
        /// <summary>
        /// シンボル複製.　newSymbolNameは、重複した名前じゃない必要がある.
        /// </summary>
        /// <returns>複製できるとき、複製.　複製できないとき、元の変数</returns>
        FamilySymbolEntity Duplicate(FamilySymbolEntity baseFamilySymbol, string newSymbolName);
    }
}
