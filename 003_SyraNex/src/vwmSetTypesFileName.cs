/*
 * Holds a single static instance storing the proposed output path and the document path it was
 * made for.
 */
using Autodesk.Revit.DB;
using System;

namespace SyraNex
{
    public class vwmSetTypesFileName
    {
        public static vwmSetTypesFileName Object { get; set; } = new vwmSetTypesFileName();//リストID文字列のファイル定義

        public string OutputFileName { get; set; } = "";
        public string OutputDocumentFileName { get; set; } = "";
    }
}
