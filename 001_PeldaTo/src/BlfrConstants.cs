/*
 * Holds one enumeration of keys, named in Japanese, for room parameters such as ceiling height,
 * ventilation, occupancy, design temperatures and humidities, air volumes, and room and
 * outdoor-air loads.
 */
using Autodesk.Revit.DB;
using log4net;
using AlriDex.WPF;
using AlriDex.Common;
using System.Windows;

namespace PeldaTo
{
    public class BlfrConstants
    {
        public enum ParameterKeys
        {
            /// <summary>
            /// None comes first, so it is the default value of an unset key.
            /// </summary>
            None,

            天井高,
            換気方式,
            人員密度,
            人数,
            単位風量,
            一人当りの外気量,
            外気量,
            換気回数,

            設計冷房温度,
            設計冷房湿度,
            設計暖房温度,
            設計暖房湿度,
            単位面積照明負荷,

            人体顕熱,
            人体潜熱,
            単位面積OA負荷,

            給気量,
            排気量,

            /// <summary>
            /// Cooling load keys come in groups: a by-time key, one key each for 9, 12, 14 and 16
            /// o'clock, then a key with no hour.
            /// </summary>
            室内負荷_時刻別冷房SH,
            室内負荷_冷房SH_9時,
            室内負荷_冷房SH_12時,
            室内負荷_冷房SH_14時,
            室内負荷_冷房SH_16時,
            室内負荷_冷房SH,

            室内負荷_時刻別冷房LH,
            室内負荷_冷房LH_9時,
            室内負荷_冷房LH_12時,
            室内負荷_冷房LH_14時,
            室内負荷_冷房LH_16時,
            室内負荷_冷房LH,

            室内負荷_冷房TH,

            室内負荷_暖房SH,
            室内負荷_暖房LH,
            室内負荷_暖房TH,

            外気負荷_時刻別冷房,
            外気負荷_冷房_9時,
            外気負荷_冷房_12時,
            外気負荷_冷房_14時,
            外気負荷_冷房_16時,
            外気負荷_冷房,
            外気負荷_暖房,
        }
    }
}
