using SyraNex.Features.Common;

namespace SyraNex.Features.Output
{
    /// <summary>
    /// Equipment floor tab of frmOutput: per floor row, the typical (base) floors of ventilation,
    /// air conditioning, lighting and hot water supply. Each row is paired with one FloorListItem.
    /// </summary>
    public class vwmSetEquipmentFloor : ViewModelBase
    {
        public static vwmSetEquipmentFloor Object { get; set; }

        private frmOutput ParentWindow;

        public List<EquipmentFloorListItem> FloorList { get; set; } = new List<EquipmentFloorListItem>();

        public vwmSetEquipmentFloor(frmOutput parentWindow)
        {
            ParentWindow = parentWindow;
            // The static Object always points at the most recently constructed instance, replacing
            // any earlier one.
            Object = this;
        }

        /// <summary>
        /// Appends a row. Rows keep the order in which they are added, and the base-floor lists
        /// follow that order.
        /// </summary>
        public EquipmentFloorListItem AddItem(vwmSetFloor vwmSetFloor)
        {
            EquipmentFloorListItem item = new(this);
            FloorList.Add(item);
            return item;
        }
    }

    public class EquipmentFloorListItem
    {
        private readonly vwmSetEquipmentFloor _vwmDialog;

        public EquipmentFloorListItem(vwmSetEquipmentFloor vwmDialog)
        {
            _vwmDialog = vwmDialog;
        }

        public bool IsFloor { get; set; }
        public KeyValuePair<string, string> SelectedName { get; set; }

        public bool IsVentilationBaseFloor { get; set; }
        public bool IsAirConditioningBaseFloor { get; set; }
        public bool IsLightingBaseFloor { get; set; }
        public bool IsHotWaterSupplyBaseFloor { get; set; }

        public KeyValuePair<string, string> SelectedVentilationBaseFloor { get; set; }
        public KeyValuePair<string, string> SelectedAirConditioningBaseFloor { get; set; }
        public KeyValuePair<string, string> SelectedLightingBaseFloor { get; set; }
        public KeyValuePair<string, string> SelectedHotWaterSupplyBaseFloor { get; set; }

        /// <summary>
        /// Each of these lists is built anew on every get from the current rows of the dialog, and
        /// nothing is cached.
        /// </summary>
        public List<KeyValuePair<string, string>> VentilationBaseFloors => BaseFloors(x => x.IsVentilationBaseFloor);
        public List<KeyValuePair<string, string>> AirConditioningBaseFloors => BaseFloors(x => x.IsAirConditioningBaseFloor);
        public List<KeyValuePair<string, string>> LightingBaseFloors => BaseFloors(x => x.IsLightingBaseFloor);
        public List<KeyValuePair<string, string>> HotWaterSupplyBaseFloors => BaseFloors(x => x.IsHotWaterSupplyBaseFloor);

        /// <summary>
        /// An empty entry first (as FloorListItem.BaseFloors), then the rows marked as base floor.
        /// </summary>
        private List<KeyValuePair<string, string>> BaseFloors(System.Func<EquipmentFloorListItem, bool> isBase)
        {
            // The empty pair lets a row choose no base floor.
            List<KeyValuePair<string, string>> values = [new KeyValuePair<string, string>("", "")];
            // Rows with IsFloor false never appear, even when their base flag is set.
            values.AddRange(_vwmDialog.FloorList.Where(x => x.IsFloor && isBase(x)).Select(x => x.SelectedName));
            return values;
        }
    }
}
