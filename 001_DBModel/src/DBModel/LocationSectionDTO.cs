namespace DBModel
{
    public class LocationSectionDTO : SystemId
    {
        public LocationSectionDTO()
        {
        }
        public String Name { get; set; }
        public Guid? LocationId { get; set; }
    }
}
