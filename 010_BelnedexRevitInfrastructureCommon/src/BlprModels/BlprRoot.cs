/*
 * Classes System.Text.Json reads a .blpr file into. The root holds families, specs and equipment;
 * specs reach families by name and equipment reaches specs by UID. String and list properties
 * start non-null, so properties absent from the JSON leave empty values rather than null.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using System.Collections.Generic;

namespace Belnedex.Revit.Infrastructure.Common.BlprModels
{
    /// <summary>
    /// .blpr ファイル（JSON）のルート。ファミリ・機器仕様（タイプ）・機器（インスタンス）がファミリのロードと配置の元になる
    /// （スペースは PeldaTo のスペースパラメータのインポートが読む）
    /// </summary>
    public class BlprRoot
    {
        /// <summary>
        /// An explicit JSON null still sets the list to null; only an absent property keeps the
        /// empty list.
        /// </summary>
        public List<BlprFamily> Families { get; set; } = new List<BlprFamily>();

        public List<BlprSpec> Specs { get; set; } = new List<BlprSpec>();

        public List<BlprEquipment> Equipments { get; set; } = new List<BlprEquipment>();
    }

    /// <summary>
    /// パラメータの値。Key は組込みパラメータ名（組込みでなければ INVALID か空）、GUID は共有パラメータの GUID
    /// </summary>
    public class BlprParameterValue
    {
        public string Key { get; set; } = string.Empty;
        public string GUID { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string Unit { get; set; } = string.Empty;

        /// <summary>
        /// Copies one for one, Key becoming BIPKey; the container passes FamilySymbol for spec
        /// values and FamilyInstance for equipment values.
        /// </summary>
        public ParameterDto ToDto(AddMode addTarget) => new ParameterDto
        {
            Name = Name,
            BIPKey = Key,
            GUID = GUID,
            Type = Type,
            Unit = Unit,
            Value = Value,
            AddTarget = addTarget,
        };
    }

    /// <summary>
    /// 使うファミリ。ファミリファイルはカタログ UID・グループキー・カテゴリコードで探す
    /// </summary>
    public class BlprFamily
    {
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Guid properties read a GUID string and stay Guid.Empty when the JSON has none.
        /// </summary>
        public System.Guid CatalogUid { get; set; }
        public string GroupKey { get; set; } = string.Empty;
        /// <summary>
        /// Read from a JSON number; a quoted number fails under default serializer options.
        /// </summary>
        public int CategoryCode { get; set; }
    }

    /// <summary>
    /// 機器仕様。ファミリのタイプ（シンボル）になり、Parameters はタイプパラメータ
    /// </summary>
    public class BlprSpec
    {
        /// <summary>
        /// Matched against BlprEquipment.SpecUID by exact string equality and used as that spec's
        /// mapping key.
        /// </summary>
        public string UID { get; set; } = string.Empty;
        /// <summary>
        /// Links to BlprFamily.Name and is the key whose mapping decides whether the spec is
        /// returned.
        /// </summary>
        public string FamilyName { get; set; } = string.Empty;
        public string SymbolName { get; set; } = string.Empty;
        public List<BlprParameterValue> Parameters { get; set; } = new List<BlprParameterValue>();
    }

    /// <summary>
    /// 機器。仕様のタイプで、スペース（無ければ階）に 1 つ配置し、Parameters はインスタンスパラメータ
    /// </summary>
    public class BlprEquipment
    {
        public System.Guid GUID { get; set; }
        public string MachineNumber { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string SpecUID { get; set; } = string.Empty;
        /// <summary>
        /// With default serializer options the enum is read from its number, not its name.
        /// </summary>
        public InstallationType InstallationType { get; set; }
        /// <summary>
        /// Empty means the equipment is placed on the level given by LevelGUID.
        /// </summary>
        public string SpaceGUID { get; set; } = string.Empty;
        public string LevelGUID { get; set; } = string.Empty;
        public List<BlprParameterValue> Parameters { get; set; } = new List<BlprParameterValue>();
    }
}
