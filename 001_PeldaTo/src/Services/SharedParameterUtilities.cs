using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using AlriDex.Common;
using PeldaTo.Entities;

namespace PeldaTo.Services
{
    public static class SharedParameterUtilities
    {
        /// <summary>
        /// Points the application at the given file, opens it, and on an exception creates an empty
        /// file when there is none and retries.
        /// </summary>
        public static DefinitionFile GetDefinitionFile(Document revitDocument, string sharedParameterFilePath, bool silent = false)
        {
            if (revitDocument is null)
            {
                return null;
            }

            DefinitionFile definition = null;
            // This replaces the application-wide shared-parameter file setting as a side effect.
            revitDocument.Application.SharedParametersFilename = sharedParameterFilePath;
            try
            { 
                definition = revitDocument.Application.OpenSharedParameterFile();
                // A null result without an exception skips the create path and returns null.
                if (definition is not null) return definition;
            }
            catch (Exception)
            {
                try
                {
#pragma warning disable IDE0063 // using ステートメントを使用できます
                    // Only a missing file is created: File.Create would truncate an existing one and
                    // erase the definitions already in it.
                    if (!File.Exists(sharedParameterFilePath))
                    {
                        var stream = File.Create(sharedParameterFilePath);
                        stream.Close();
                    }
                    
#pragma warning restore IDE0063 // using ステートメントを使用できます
                    definition = revitDocument.Application.OpenSharedParameterFile();
                }
                catch (Exception)
                {
                    // With silent set, a second failure returns null and shows no message.
                    if (!silent)
                    {
                        ShowNotInstalledMessage();
                    }
                }
            }

            return definition;

            // A method of its own, so the WPF message box is loaded only when it is shown.
            static void ShowNotInstalledMessage() => MessageBoxUtility.ErrorMessageBox(StringUtility.GetFormatAryMessage(StringUtility.GetMessage(RevitMessage.共通パラメータ_未インストール)), "", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        
        /// <summary>
        /// Returns false when the document is null; otherwise the result comes from
        /// ExceptionUtility.Try.
        /// </summary>
        public static bool DeleteSharedParameters(Document revitDocument, IEnumerable<IParameter> deleteParameters)
        {
            if (revitDocument is null)
            {
                return false;
            }
            
            return ExceptionUtility.Try(() =>
            {
                // A param.Key that is not found by Lookup makes the next line throw, which ends
                // the loop and leaves later items undeleted.
                foreach (var param in deleteParameters.Where(param => param.Key != null))
                {
                    var definition = SharedParameterElement.Lookup(revitDocument, param.Key).GetDefinition();
                    // The call needs an open transaction.
                    revitDocument.Delete(definition.Id);
                }
            });
        }
    }
}
