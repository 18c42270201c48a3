using DBModel.Models;

namespace DBModel
{
    /// <summary>
    /// Playlist shown by a digital signage station
    /// </summary>
    public class DigitalSignageDTO : SystemId
    {
        public DigitalSignageDTO()
        {
        }
        /// <summary>
        /// Seconds each image stays on screen
        /// </summary>
        public int ImageTransitionSeconds { get; set; }
        public List<DigitalSignageItem> Items { get; set; } = new List<DigitalSignageItem>();
    }
}
