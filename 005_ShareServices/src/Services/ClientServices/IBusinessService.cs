/*
 * Declares business operations over BusinessDTO: a search that takes and returns a GenericModel
 * wrapper, lookup, listing, save and delete, plus separate Front variants of the read calls.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IBusinessService 
{
     Task<GenericModel<BusinessDTO>> SearchAsync(GenericModel<BusinessDTO> Business);
     Task<BusinessDTO?> GetAsync(Guid id);
     Task<List<BusinessDTO>> GetAllAsync();
     Task<BusinessDTO?> SaveAsync(BusinessDTO model);
     Task<BusinessDTO?> DeleteAsync(Guid id);
     Task<BusinessDTO?> GetFirstAsync();
     Task<List<BusinessDTO>?> GetAllFrontAsync();
     Task<BusinessDTO?> GetFrontAsync(Guid id);
     Task<BusinessDTO?> GetFirstFrontAsync();
}
