/*
 * Reads and writes the add-in's option settings as named SystemData config parameters, mapping
 * each key to a property of OptionEntity. Find reads every key, fills in defaults where a value is
 * missing or unusable, and builds the entity. Save writes the same keys back as strings, with the
 * offset list serialized as JSON, and then calls SystemData.SaveConfigData once all keys are set.
 * Both methods log any exception and rethrow it to the caller.
 */
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Repositories;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace SyraNex.Features.Option
{
    /// <summary>
    /// SystemDataを使用したオプション情報のリポジトリ
    /// </summary>
    internal class SysemDataOptionRepository : IOptionEntityRepository
    {
        private ILogger<SysemDataOptionRepository> _logger;
        /// <summary>
        /// Builds the logger from a new LoggerFactory with no providers added, so messages logged
        /// through it have nowhere to go.
        /// </summary>
        public SysemDataOptionRepository() :
            this(new LoggerFactory().CreateLogger<SysemDataOptionRepository>())
        {
        }
        public SysemDataOptionRepository(ILogger<SysemDataOptionRepository> logger)
        {
            this._logger = logger;
        }
        /// <summary>
        /// オプション情報を取得する
        /// </summary>
        /// <returns></returns>
        public OptionEntity Find()
        {
            try
            {
                decimal tessellateMax = 1000.0M;
                // A failed TryParse leaves the out value at 0, so the default has to be assigned
                // again; for example "abc" gives 0, which is then reset to 1000.
                if (!decimal.TryParse(SystemData.ConfigParam("TessellateMax"), out tessellateMax))
                {
                    tessellateMax = 1000.0M;
                }

                string unitFile = SystemData.ConfigParam("UnitFileName");
                if (string.IsNullOrWhiteSpace(unitFile))
                {
                    unitFile = "Units.sys";
                }
                if (!unitFile.Contains("\\"))
                {
                    unitFile = Path.Combine(SystemData.ExecutePath, unitFile);
                }

                // Only the exact lowercase string "true" counts, so "True" reads as false; Save
                // writes lowercase, so values round-trip.
                bool ignoreColumn = SystemData.ConfigParam("IgnoreColumn") == "true" ? true : false;

                // The string must be in the format that Save produces with JsonSerializer, because
                // both sides must agree for the offsets to round-trip.
                var offsetList = InstallationOffsetCollection.Deserialize(SystemData.ConfigParam("InstallationOffset"));

                string rugPath = SystemData.ConfigParam("RugFamilyDirectoryPath");

                bool startingUpdateCheck = SystemData.ConfigParam("StartingUpdateChecked") == "true" ? true : false;

                return new OptionEntity(offsetList)
                {
                    TessellateMax = tessellateMax,
                    UnitFilePath = unitFile,
                    IgnoreColumn = ignoreColumn,
                    RugFamilyDirectoryPath = rugPath,
                    StartingUpdateChecked = startingUpdateCheck
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "オプションの取得に失敗しました。");
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// オプション情報を保存する
        /// </summary>
        /// <param name="option"></param>
        public void Save(OptionEntity option)
        {
            try
            {
                SystemData.SetParameterToConfig("TessellateMax", option.TessellateMax.ToString());
                // The full path from Find is stored under the file-name key; on the next Find it
                // contains a backslash, so it is used unchanged.
                SystemData.SetParameterToConfig("UnitFileName", option.UnitFilePath);
                SystemData.SetParameterToConfig("IgnoreColumn", option.IgnoreColumn ? "true" : "false");

                string serializeString = JsonSerializer.Serialize(option.OffsetList);
                SystemData.SetParameterToConfig("InstallationOffset", serializeString);

                SystemData.SetParameterToConfig("RugFamilyDirectoryPath", option.RugFamilyDirectoryPath);

                SystemData.SetParameterToConfig("StartingUpdateChecked", option.StartingUpdateChecked ? "true" : "false");

                // Runs only after every key is set; if any earlier call throws, nothing is saved.
                SystemData.SaveConfigData();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "オプションの保存に失敗しました。");
                throw;
            }

        }
    }
}
