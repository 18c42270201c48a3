/*
 * Carousel node with an active flag and optional nested child nodes, forming a tree.
 */
namespace ShareLibrary;

public class CarouselModel
{
    public bool Active { get; set; }
    /// <summary>
    /// Null when there are no children; each child nests further.
    /// </summary>
    public List<CarouselModel>? Items { get; set; }
}
