/*
 * Opens the shared parameter file for a document and deletes shared parameters from it.
 * GetDefinitionFile points the application's shared parameter file setting at the given path,
 * which changes it for the application, not just this document, and opens it. If opening throws,
 * it creates an empty file when none exists and opens again. If that also throws, it shows an
 * error message unless silent is set. DeleteSharedParameters looks up each parameter's shared
 * parameter element by key and deletes its definition.
 */
using AlriDex.Common;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using AlriDex.WPF;

namespace PeldaTo {
    public static class SharedParameterUtilities {
        public static DefinitionFile GetDefinitionFile( Document revitDocument, string sharedParameterFilePath, bool silent = false ) {
            // A null document gives null without any message.
            if( revitDocument == null ) return null;

            DefinitionFile definitionFile = null;

            revitDocument.Application.SharedParametersFilename = sharedParameterFilePath;

            try {
                definitionFile = revitDocument.Application.OpenSharedParameterFile();

                // If opening returns null without throwing, no retry is made and null is returned.
                if( definitionFile != null ) return definitionFile;
            }
            catch( Exception ) {
                // 共通パラメータが存在しなかったとき（何かの障害で存在しなくなったとき）、
                // ファイルを作成してから使うという技が使えるかもしれない。
                try {
                    if( !System.IO.File.Exists( sharedParameterFilePath ) ) System.IO.File.Create( sharedParameterFilePath ).Close();

                    definitionFile = revitDocument.Application.OpenSharedParameterFile();

                    return definitionFile;
                }
                catch( Exception ) {
                    // With silent set, a failure just returns null.
                    if( !silent ) {
                        MessageBoxUtility.ErrorMessageBox( StringUtility.GetFormatAryMessage( 
                            StringUtility.GetMessage(RevitMessage.共通パラメータ_未インストール)
                        ) );
                    }
                }
            }

            return definitionFile;
        }


        public static bool DeleteSharedParameters(Document revitDocument, IEnumerable<IParameter> deleteParameters) {
            if( revitDocument == null ) return false;

            // An exception ends the loop, and deletions made before it remain.
            return ExceptionUtility.Try( () => {
                var deleteSharedParameters = deleteParameters.Where( param => param.Key != null );
                foreach( var deleteParam in deleteSharedParameters ) {
                    var paramElement = SharedParameterElement.Lookup( revitDocument, deleteParam.Key );
                    var definition = paramElement.GetDefinition();

                    revitDocument.Delete( definition.Id );
                }
            } );
        }

    }
}
