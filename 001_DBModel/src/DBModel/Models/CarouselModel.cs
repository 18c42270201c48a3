/*
 * Holds an active flag and a list of theme section columns.
 */
namespace DBModel.Models
{
    public class CarouselModel
    {
        public CarouselModel()
        {
        }
        public bool active { get; set; }
        public List<ThemeSectionColumn> columns { get; set; }
    }
}
