/*
 * Declares the asynchronous contract for ShoppingCartTB carts. It has Guid-keyed search, get,
 * list, save and delete, parameterless local get, save and delete calls that return nullable
 * carts, and a session-id update that returns a Guid.
 */
using Models = DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface IShoppingCartService
{
	Task<Models.GenericModel<ShoppingCartTB>> SearchAsync(Models.GenericModel<ShoppingCartTB> Order);
	Task<ShoppingCartTB> GetAsync(Guid id);
	Task<List<ShoppingCartTB>> GetAllAsync();
	Task<ShoppingCartTB> SaveAsync(ShoppingCartTB model);
	Task<ShoppingCartTB> DeleteAsync(Guid id);
    Task<Guid> UpdateSessionId();
    Task<ShoppingCartTB?> GetLocalAsync();
    Task<ShoppingCartTB?> SaveLocalAsync(ShoppingCartTB data);
    Task<ShoppingCartTB?> DeleteLocalAsync();
}
