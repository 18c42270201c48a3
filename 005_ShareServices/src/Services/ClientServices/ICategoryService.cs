/*
 * Declares search, lookup, listing, save and delete for CategoryDTO records.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

    public interface ICategoryService
    {
        Task<GenericModel<CategoryDTO>> SearchAsync(GenericModel<CategoryDTO> Category);
        Task<CategoryDTO?> GetAsync(Guid id);
        Task<List<CategoryDTO>> GetAllAsync();
        Task<CategoryDTO?> SaveAsync(CategoryDTO model);
        Task<CategoryDTO?> DeleteAsync(Guid id);
        /// <summary>
        /// Unlike SearchAsync, this front search is typed on CategoryLightDTO, so callers pass and
        /// receive the lighter shape.
        /// </summary>
        Task<GenericModel<CategoryLightDTO>> SearchAllFrontAsync(GenericModel<CategoryLightDTO> Category);
}
