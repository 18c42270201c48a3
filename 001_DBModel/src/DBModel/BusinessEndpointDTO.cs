namespace DBModel
{
    /// <summary>
    /// Business API address registered for a business code
    /// </summary>
    public class BusinessEndpointDTO
    {
        public string ApiUrl { get; set; }
    }
}
