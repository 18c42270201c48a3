/*
 * Declares search, lookup, save and delete for MenuDTO records, plus a front search typed on the
 * lighter MenuLightDTO.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IMenuService
    {
        Task<GenericModel<MenuDTO>> SearchAsync(GenericModel<MenuDTO> Menu);
        Task<MenuDTO?> GetAsync(Guid id);
        Task<MenuDTO?> SaveAsync(MenuDTO model);
        Task<MenuDTO?> DeleteAsync(Guid id);
        Task<GenericModel<MenuLightDTO>> SearchAllFrontAsync(GenericModel<MenuLightDTO> model);
    }
