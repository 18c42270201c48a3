/*
 * Settings row of this station: its name, device id, server address, enrolment code and UTC
 * enrolment time, location, module and order types. It also holds access and kiosk identification
 * modes, screen orientation, and one flag per payment method that turns it off.
 */
using DBModel.Enums;

namespace DBModel
{
    public class StationSettingsTB : SystemId
    {
        public StationSettingsTB()
        {
        }
        public String Name { get; set; }
        public String DeviceId { get; set; }
        public String ApiUrl { get; set; }
        /// <summary>
        /// Business activation code the station was enrolled with
        /// </summary>
        public String BusinessCode { get; set; }
        /// <summary>
        /// Kept in UTC, so compare it with UTC times.
        /// </summary>
        public DateTime? EnrolledUtc { get; set; }
        public Guid? LocationId { get; set; }
        /// <summary>
        /// Null when no module has been set.
        /// </summary>
        public LicenseModuleType? ModuleType { get; set; }
        /// <summary>
        /// Order types the station works with
        /// </summary>
        public List<OrderType> OrderTypes { get; set; }
        public AccessType AccessType { get; set; }
        public KioskIdentificationType KioskIdentificationType { get; set; }
        public ScreenOrientationMode ScreenOrientation { get; set; }
        /// <summary>
        /// All Disable flags default to false, so a new settings row turns off no payment method.
        /// </summary>
        public bool DisableCash { get; set; }
        public bool DisableCheck { get; set; }
        public bool DisableCreditCard { get; set; }
        public bool DisableDebitCard { get; set; }
        public bool DisableEbt { get; set; }
        public bool DisableOnAccount { get; set; }
        public bool DisableWic { get; set; }
    }
}
