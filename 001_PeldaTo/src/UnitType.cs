/*
 * Defines unit types and a dictionary of them keyed by UnitTypeKeys, loaded from the embedded CSV
 * resource UnitType.dat. Load first adds a None entry with an empty Guid and empty name. It then
 * adds one entry per CSV row, reading the key, Guid and name from columns 1 to 3. TryItem looks an
 * entry up by Guid rather than by key, and gives that None entry when no Guid matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Reflection;

namespace PeldaTo
{
    public class UnitType : IEntityKey<UnitTypeKeys>
    {
        #region コンストラクタ

        public UnitType( UnitTypeKeys key, Guid uid, string name ) {
            Key = key;
            Uid = uid;
            Name = name;
        }

        #endregion

        public UnitTypeKeys Key { get; }
        public Guid Uid { get; }
        public string Name { get; }


        #region オーバーライド Override

        public override string ToString() {
            return Name;
        }

        #endregion
    }


    public class UnitTypeCollection : Dictionary<UnitTypeKeys, UnitType>
    {
        #region コンストラクタ

        public UnitTypeCollection() {
        }

        #endregion

        #region 公開メソッド Public Method

        public UnitType TryItem( Guid uid ) {
            // Any checks for a match, then FirstOrDefault returns the first matching value. With
            // duplicate Guids, the first in enumeration order wins.
            if( !this.Any( item => item.Value.Uid == uid ) ) {
                return undefinedType;
            }

            return this.FirstOrDefault( item => item.Value.Uid == uid ).Value;
        }

        #endregion


        #region 明示的なCSVデータのロード Load

        static readonly string embeddedUnitTypeName = "UnitType.dat";
        /// <summary>
        /// This one instance is added to every loaded collection and returned by TryItem for
        /// unknown Guids.
        /// </summary>
        static UnitType undefinedType = new UnitType( UnitTypeKeys.None, Guid.Empty, "" );


        public static UnitTypeCollection Load() {
            var collection = new UnitTypeCollection();
            var contextTypeInfo = Assembly.GetExecutingAssembly();
            var itemsList = CsvUtility.TryLoad( embeddedUnitTypeName, contextTypeInfo );


            collection.Add( undefinedType.Key, undefinedType );

            foreach( var items in itemsList ) {
                // Column 0 is not read. A row whose key is None, or repeats an earlier row's key,
                // makes Add throw.
                var unitTypeKey = ConvertUtilities.ToEnum< UnitTypeKeys >( items[1] );
                // Throws on text that is not a valid Guid.
                var uid = new Guid( items[2] );
                var name = items[3];

                var item = new UnitType( unitTypeKey, uid, name );
                collection.Add( item.Key, item );
            }

            return collection;
        }

        #endregion

    }
}
