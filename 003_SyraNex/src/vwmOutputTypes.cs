using Autodesk.Revit.DB;
using Belnedex.Revit.Domain;
using Belnedex.Revit.Presentation.Controls;
using LicenseObjects.Conversion;
using LicenseObjects.Dictionary;
using LicenseObjects.Scanning;
using LicenseObjects.Scanning.ConstructField;
using LicenseObjects.Scanning.DataInfo;
using LicenseObjects.Scanning.DataTable;
using Microsoft.Extensions.Logging;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Diagnostics;
using System.Security.Cryptography;
using Debug = System.Diagnostics.Debug;
using DialogResult = System.Windows.Forms.DialogResult;
using File = System.IO.File;

namespace SyraNex
{
}
