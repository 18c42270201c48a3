using DBModel;
using DBModel.Models;
using Xunit;

namespace Pos.Tests.DBModel;

public class GenericModelTests
{
    /// <summary>
    /// PagIdx is zero-based. With 45 rows at 20 per page there are 3 pages; page 0 shows items 1–20
    /// and page 2 shows 41–45 (2·20+1 to the total). With nothing found every figure is 0.
    /// </summary>
    [Theory]
    [InlineData(0, 20, 0, 0, 0, 0, 0)]      // nothing found
    [InlineData(45, 20, 0, 20, 3, 1, 20)]   // first page
    [InlineData(45, 20, 2, 5, 3, 41, 45)]   // last, partial page
    public void Paging_figures_follow_total_page_size_and_index(int total, int pagAmt, int pagIdx, int rows, int pages, int start, int end)
    {
        var model = new GenericModel<OrderDTOMini>
        {
            Total = total,
            PagAmt = pagAmt,
            PagIdx = pagIdx,
            Ldata = Enumerable.Range(0, rows).Select(_ => new OrderDTOMini()).ToList()
        };

        Assert.Equal(pages, model.PagesCount);
        Assert.Equal(start, model.StartPageItemNum);
        Assert.Equal(end, model.EndPageItemNum);
    }

    /// <summary>
    /// A page size below 1 becomes 1, and any size above MaxPagAmt becomes MaxPagAmt.
    /// </summary>
    [Theory]
    [InlineData(0, 1)]
    [InlineData(-5, 1)]
    [InlineData(24, 24)]
    [InlineData(int.MaxValue, GenericModel<OrderDTOMini>.MaxPagAmt)]
    public void Page_size_is_clamped(int asked, int kept)
    {
        var model = new GenericModel<OrderDTOMini> { PagAmt = asked };

        Assert.Equal(kept, model.PagAmt);
    }
}
