using Autodesk.Revit.DB;
using System;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Parameter
{
    /// <summary>
    /// アプリケーションに設定された共有パラメータファイルの定義を GUID で引きます。
    /// </summary>
    public class ExternalDefinitionRepository
    {
        private readonly Document _document;
        private DefinitionFile _file;

        public ExternalDefinitionRepository(Document document)
        {
            _document = document;
        }

        public Document GetDocument() => _document;

        /// <summary>
        /// 共有パラメータファイルが無いか、GUID の定義が無いときは null
        /// </summary>
        public ExternalDefinition Find(Guid guid)
        {
            // The file is read once per repository, not once per definition looked up.
            var file = _file ??= _document.Application.OpenSharedParameterFile();
            if (file == null) return null;

            return file.Groups
                .SelectMany(g => g.Definitions.Cast<Autodesk.Revit.DB.Definition>())
                .OfType<ExternalDefinition>()
                .FirstOrDefault(d => d.GUID == guid);
        }
    }
}
