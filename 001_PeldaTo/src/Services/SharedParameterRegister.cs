/*
 * Binds shared parameters from a shared parameter file to categories of a Revit document.
 * TryRegister creates an instance, calls AddSharedParameters and turns any thrown exception into
 * false. AddSharedParameters loads the definition file once and runs AddSharedParameter for each
 * parameter. AddSharedParameter finds the definition, then either inserts a new instance binding
 * or adds the category to an existing one. Every binding change modifies the document, so it needs
 * an open transaction.
 */
using Autodesk.Revit.DB;
using PeldaTo.Entities;
using AlriDex.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PeldaTo.Services
{
    /// <summary>
    /// 共有パラメータを登録するクラス（共有パラメータマネージャに登録しても、初期値が"any"に設定されてしまうため）
    /// </summary>
    public class SharedParameterRegister
    {
        /// <summary>
        /// Revitのドキュメント
        /// </summary>
        Document revitDocument;

        /// <summary>
        /// 登録する共有パラメータのリスト
        /// </summary>
        IEnumerable<SharedParameter> sharedParameters;

        /// <summary>
        /// 共有パラメータファイルのパス
        /// </summary>
        private readonly string sharedParameterFilePath;

        /// <summary>
        /// 共有パラメータを登録するクラスのコンストラクタ
        /// </summary>
        /// <param name="revitDocument">revitのドキュメント</param>
        /// <param name="addParameters">登録する共有パラメータリスト</param>
        private SharedParameterRegister(Document revitDocument, IEnumerable<SharedParameter> addParameters, string sharedParameterFilePath)
        {
            this.revitDocument = revitDocument;
            this.sharedParameters = addParameters;
            this.sharedParameterFilePath = sharedParameterFilePath;
        }

        /// <summary>
        /// 共有パラメータの登録を試みる
        /// </summary>
        /// <param name="revitDocument">revitのドキュメント</param>
        /// <param name="addParameters">登録する共有パラメータリスト</param>
        /// <returns>登録の成功の可否。元となるファイルがなければfalse</returns>
        public static bool TryRegister(Document revitDocument, IEnumerable<SharedParameter> addParameters, string sharedParameterFilePath)
        {
            // The result is false only when an exception escapes, such as a missing definition
            // file; a false returned by AddSharedParameters itself is not passed on.
            var register = new SharedParameterRegister(revitDocument, addParameters, sharedParameterFilePath);
            bool result = true;
            try
            {
                register.AddSharedParameters();
            }
            catch (Exception e)
            {
                ExceptionUtility.DebugException(e);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 共有パラメータの登録をする
        /// </summary>
        /// <returns>一つでも失敗すればfalseを返す</returns>
        public bool AddSharedParameters()
        {
            var definitionFile = SharedParameterUtilities.GetDefinitionFile(revitDocument, sharedParameterFilePath);
            // A missing definition file throws, which TryRegister turns into false.
            if (null == definitionFile) throw new Exception();

            bool result = true;
            foreach (var sharedParameter in sharedParameters)
            {
                // Each parameter runs in its own Try, so one failure does not stop the rest. If
                // AddSharedParameter throws, the &= is never reached and result keeps its previous
                // value.
                ExceptionUtility.Try(() =>
                {
                    result &= this.AddSharedParameter(definitionFile, sharedParameter);
                });
            }

            return result;
        }

        /// <summary>
        /// 共有パラメータ１つにつき１つを登録
        /// </summary>
        /// <param name="sharedParameter">登録する共有パラメータ</param>
        /// <returns>成功の可否</returns>
        public bool AddSharedParameter(DefinitionFile definitionFile, SharedParameter sharedParameter)
        {
            logger.DebugFormat("SharedParameterMaster：{0}", sharedParameter.Name);

            //SharedParameterがDefinitionFileに存在するかどうか
            var Definition = this.GetDefinitionFromDefinitionFile(definitionFile, sharedParameter);
            // Parameters missing from the definition file are skipped with false.
            if (null == Definition) return false;

            //SharedParameterのグループ
            var group = sharedParameter.Group;

            //revitdocumentに指定された共有パラメータがあるかどうか
            var binding = revitDocument.ParameterBindings[Definition];

            //binding領域がない場合
            if (null == binding)
            {
                //binding領域を生成
                var instanceBinding = this.CreateInstanceBinding(sharedParameter);

                // With no binding yet, the parameter is inserted as an instance binding on its
                // single category, under the parameter's group.
                return revitDocument.ParameterBindings.Insert(Definition, instanceBinding, group);
            }
            //binding領域がある場合は再編成を試みる
            else
            {
                //追加するパラメータを再登録
                var category = Category.GetCategory(revitDocument, sharedParameter.Category);
                // Only an existing instance binding is extended: for example, a parameter bound to
                // one category and requested for another gets that category added and is
                // re-inserted. A type binding, or a category already present, returns false, so an
                // already-registered parameter counts as a failure in AddSharedParameters.
                var instanceBinding = binding as InstanceBinding;
                if (null != instanceBinding && !instanceBinding.Categories.Contains(category))
                {
                    instanceBinding.Categories.Insert(category);
                    return revitDocument.ParameterBindings.ReInsert(Definition, instanceBinding, group);
                }
                return false;
            }
        }

        /// <summary>
        /// 共有パラメータがDefinitionFile内に存在するかられ探し、見つかった場合はDefinitionを返す
        /// </summary>
        /// <param name="definitionFile">共有パラメータファイル</param>
        /// <param name="sharedParameter">ISPCで想定する共有パラメータ</param>
        /// <returns>Definition　見つからなかった場合はnullを返す</returns>
        private Definition GetDefinitionFromDefinitionFile(DefinitionFile definitionFile, SharedParameter sharedParameter)
        {
            // Searches every group for the first external definition whose GUID or name matches. A
            // name match alone is enough, so a parameter with the same name and a different GUID
            // is accepted.
            return definitionFile.Groups
                .OfType<DefinitionGroup>()
                .SelectMany(group => group.Definitions.OfType<ExternalDefinition>())
                .FirstOrDefault(item => item.GUID == sharedParameter.Uid || item.Name == sharedParameter.Name);
        }

        /// <summary>
        /// definitionFile（共有パラメータファイル）内から指定した名前のグループを探し、無ければ作成して返す
        /// </summary>
        /// <param name="definitionFile">共有パラメータファイル</param>
        /// <param name="name">グループ名</param>
        private DefinitionGroup GetDefinitionGroupFromDefinitionFile(DefinitionFile definitionFile, string name)
        {
            // get_Item gives null for an unknown group name, and in that case a new group is
            // created in the file.
            return definitionFile.Groups.get_Item(name) ?? definitionFile.Groups.Create(name);
        }

        /// <summary>
        /// ISPCに共有パラメータを登録するための共有パラメータ定義を返す（常にnull）
        /// </summary>
        /// <param name="sharedParameter">共有パラメータ</param>
        /// <returns>共有パラメータ定義</returns>
        private Binding GetBinding(SharedParameter sharedParameter)
        {
            return null;
        }

        /// <summary>
        /// ISPCに共有パラメータを登録するための共有パラメータ形式を生成する
        /// </summary>
        /// <param name="sharedParameter">共有パラメータ</param>
        /// <returns>共有パラメータの形式</returns>
        private InstanceBinding CreateInstanceBinding(SharedParameter sharedParameter)
        {
            // The new binding covers exactly one category, looked up from the document settings.
            var categorySet = revitDocument.Application.Create.NewCategorySet();
            var category = revitDocument.Settings.Categories.get_Item(sharedParameter.Category);
            categorySet.Insert(category);
            return revitDocument.Application.Create.NewInstanceBinding(categorySet);
        }

        /// <summary>
        /// Used by AddSharedParameter to log each parameter name at debug level.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
