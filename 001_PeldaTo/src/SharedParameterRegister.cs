/*
 * Binds a set of shared parameters to categories of a Revit document as instance parameters.
 * TryRegister builds a register for one document, parameter list and file path, runs
 * AddSharedParameters, and turns any exception into false. AddSharedParameters opens the
 * definition file, then tries each parameter on its own so one failure does not stop the rest.
 * AddSharedParameter finds the file's definition by Guid or name. It then inserts a new instance
 * binding for the parameter's category, or adds that category to an existing instance binding.
 */
using AlriDex.Common;
using log4net;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using AlriDex.WPF;

namespace PeldaTo {
    public class SharedParameterRegister {
        Document revitDocument;
        IEnumerable<SharedParameter> sharedParameters;
        readonly string sharedParameterFilePath;
        static ILog logger = LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );


        /// <summary>
        /// Private, so instances are only made by TryRegister.
        /// </summary>
        SharedParameterRegister( Document revitDocument, IEnumerable<SharedParameter> addParameters, string sharedParameterFilePath ) {
            this.revitDocument = revitDocument;
            sharedParameters = addParameters;
            this.sharedParameterFilePath = sharedParameterFilePath;
        }

        public static bool TryRegister( Document revitDocument, IEnumerable<SharedParameter> addParameters, string sharedParameterFilePath ) {
            var register = new SharedParameterRegister( revitDocument, addParameters, sharedParameterFilePath );
            var result = true;

            try {
                register.AddSharedParameters();
            }
            catch( Exception ex ) {
                ExceptionUtility.DebugException( ex );
                result = false;
            }

            return result;
        }


        //******************** Method

        public bool AddSharedParameters() {
            var definitionFile = SharedParameterUtilities.GetDefinitionFile( revitDocument, sharedParameterFilePath );
            // A missing definition file throws here, and TryRegister reports that as false.
            if( definitionFile == null ) throw new Exception();

            var result = true;

            foreach( var sharedParameter in sharedParameters ) {
                ExceptionUtility.Try( () => {
                    // result is ANDed, so it stays true only if every call returns true. A call
                    // that throws leaves result unchanged.
                    result &= AddSharedParameter( definitionFile, sharedParameter );
                } );
            }

            return result;
        }


        public bool AddSharedParameter( DefinitionFile definitionFile, SharedParameter sharedParameter ) {
            logger.DebugFormat( "SharedParameterMaster：{0}", sharedParameter.Name );

            var definition = GetDefinitionFromDefinitionFile( definitionFile, sharedParameter );
            // A parameter absent from the file is skipped with false.
            if( definition == null ) return false;

            var addGroup = sharedParameter.Group;
            // Null here means the definition has no binding in this document yet.
            var bind = revitDocument.ParameterBindings[definition];
            if( bind == null ) {
                var instanceBinding = CreateInstanceBinding( sharedParameter );
                return revitDocument.ParameterBindings.Insert( definition, instanceBinding, addGroup );
            }

            var category = Category.GetCategory( revitDocument, sharedParameter.Category );
            // Only instance bindings are extended. A type binding, or an instance binding that
            // already covers the category, ends in false.
            if( bind is InstanceBinding instanceBinding0 && !instanceBinding0.Categories.Contains( category ) ) {
                instanceBinding0.Categories.Insert( category );
                // ReInsert replaces the existing binding with the one that now holds the added
                // category.
                return revitDocument.ParameterBindings.ReInsert( definition, instanceBinding0, addGroup );
            }

            return false;
        }


        //******************** Method - Sub

        Definition GetDefinitionFromDefinitionFile( DefinitionFile definitionFile, SharedParameter sharedParameter ) {
            var definitionList = definitionFile.Groups.OfType<DefinitionGroup>()
                .SelectMany( group => group.Definitions.OfType<ExternalDefinition>() );

            foreach( var definition in definitionList ) {
                var uid = definition.GUID;
                var name = definition.Name;

                // Guid and name matches count the same, and the first definition matching either
                // wins. A definition earlier in the file with the same name but another Guid is
                // returned instead of the Guid match.
                if( sharedParameter.Uid == uid ) return definition;
                if( sharedParameter.Name == name ) return definition;
            }

            return null;
        }


        DefinitionGroup GetDefinitionGroupFromDefinitionFile( DefinitionFile definitionFile, string name ) {
            // Returns the group of that name, creating it when absent.
            return definitionFile.Groups[name] ?? definitionFile.Groups.Create( name );
        }


        Binding GetBinding( SharedParameter sharedParameter ) {
            return null;
        }

        InstanceBinding CreateInstanceBinding( SharedParameter sharedParameter ) {
            var ca = revitDocument.Application.Create.NewCategorySet();
            // The new binding covers just the parameter's own category.
            var category = revitDocument.Settings.Categories[sharedParameter.Category];
            ca.Insert( category );

            return revitDocument.Application.Create.NewInstanceBinding( ca );
        }

    }
}
