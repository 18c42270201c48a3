using Microsoft.AspNetCore.Components;

using Pos.Components.Layout;

namespace Pos.Components.Pages.OrderHistory
{

    public partial class Index : ComponentBase, IDisposable
    {

    }
}
