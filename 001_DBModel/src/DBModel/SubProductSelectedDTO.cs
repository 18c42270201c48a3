namespace DBModel
{
    /// <summary>
    /// Sub product chosen for one slot of a combo, among the sub products offered for it
    /// </summary>
    public class SubProductSelectedDTO
    {
        public SubProductDTO? SelectedSubProduct { get; set; }
        public List<SubProductDTO>? SubProducts { get; set; }
    }
}
