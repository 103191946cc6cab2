/*
 * Works out which requested shared parameters a family symbol lacks. The constructor starts from
 * all shared ones in the set, and each visited shared parameter removes its matches.
 * DispatchEvents passes what remains to the handler, so visiting must finish first.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Events;

namespace Belnedex.Revit.Domain.Services.Parameter
{
    /// <summary>
    /// 設定するパラメータのうち、訪問したシンボルに無い共有パラメータを集め、DispatchEvents で
    /// NeededParameterHandler に渡します。組込みパラメータは追加できないので対象外です。
    /// </summary>
    public class PrepareParameterVisitor : IParameterVisitor
    {
        private readonly HashSet<DSharedParameter> _neededParameters;

        public INeededParameterHandler? NeededParameterHandler { get; set; }

        public PrepareParameterVisitor(ISet<DParameter> setParameters)
        {
            _neededParameters = setParameters.OfType<DSharedParameter>().ToHashSet();
        }

        public void Visit(DBuiltInParameter parameter)
        {
        }

        /// <summary>
        /// Matching uses ParameterTypeInfo equality, so GUIDs differing only in case or braces
        /// still count as the same parameter.
        /// </summary>
        public void Visit(DSharedParameter parameter)
        {
            // シンボルが持っている共有パラメータは用意済み
            _neededParameters.RemoveWhere(p => p.KeyTypeInfo == parameter.KeyTypeInfo);
        }

        /// <summary>
        /// 足りない共有パラメータがあればハンドラに渡してその戻り値を返却します。無い場合やハンドラが無い場合は引数のファミリを返却します。
        /// </summary>
        public FamilyEntity DispatchEvents(FamilyEntity family)
        {
            if (NeededParameterHandler == null || _neededParameters.Count == 0) { return family; }

            return NeededParameterHandler.Handle(family, _neededParameters);
        }
    }
}
