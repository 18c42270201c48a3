/*
 * Navigates asynchronously to a page given as a string route.
 */
using System.Threading.Tasks;

namespace ShareServices.ClientServices;

public interface INavigationBridge
{
    Task NavigateToAsync(string route);
}
