namespace DBModel
{
    public class LocationSectionTB : SystemId
    {
        public LocationSectionTB()
        {
        }
        public String Name { get; set; }
        public Guid? LocationId { get; set; }
    }
}
