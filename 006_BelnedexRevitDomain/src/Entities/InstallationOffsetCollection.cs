/*
 * Immutable list of installation offsets per installation type, stored as JSON. Add and List never
 * change or expose the inner list: Add builds a new collection and List returns a copy.
 * Deserialize falls back to the five built-in defaults when the JSON cannot be read.
 */
using System.Text.Json;

namespace Belnedex.Revit.Domain.Entities
{
    public class InstallationOffsetCollection
    {
        private IList<InstallationOffsetEntity> _offsetList;

        private InstallationOffsetCollection(IList<InstallationOffsetEntity> offsetList)
        {
            _offsetList = offsetList;
        }

        public IReadOnlyList<InstallationOffsetEntity> List => _offsetList.ToList();

        public InstallationOffsetCollection Add(InstallationOffsetEntity offset)
        {
            return new(_offsetList.Append(offset).ToList());
        }

        public string Serialize()
        {
            // Written with default options, so enum fields such as InstallationType and
            // BaseSurface are stored as numbers.
            return JsonSerializer.Serialize(_offsetList);
        }

        public static InstallationOffsetCollection Deserialize(string serialized)
        {
            try
            {
                return new InstallationOffsetCollection(JsonSerializer.Deserialize<IList<InstallationOffsetEntity>>(serialized)!);
            }
            catch
            {
                // Any exception, including malformed JSON, yields the defaults instead of failing.
                return CreateDefault();
            }
        }

        public static InstallationOffsetCollection CreateDefault()
        {
            // Values are millimetres, as DisplayValue shows: 天吊 is -300 from 天井高, 壁付 is -500 from
            // 天井高, and the rest are 0.
            return new InstallationOffsetCollection([
                new InstallationOffsetEntity(InstallationType.天吊,BaseOffset.天井高, -300),
                new InstallationOffsetEntity(InstallationType.床置,BaseOffset.床高, 0),
                new InstallationOffsetEntity(InstallationType.壁付,BaseOffset.天井高, -500),
                new InstallationOffsetEntity(InstallationType.天埋,BaseOffset.天井高, 0),
                new InstallationOffsetEntity(InstallationType.その他,BaseOffset.床高, 0),
            ]);
        }

        public static InstallationOffsetCollection Create(IEnumerable<InstallationOffsetEntity> offsetList)
        {
            return new InstallationOffsetCollection([..offsetList]);
        }
    }
}
