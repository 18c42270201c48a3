/*
 * Declares search, lookup, save and delete for LocationSectionDTO records, and lists either all
 * sections or only those under one parent id.
 */
using DBModel;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface ILocationSectionService 
{
     Task<GenericModel<LocationSectionDTO>> SearchAsync(GenericModel<LocationSectionDTO> LocationSection);
     Task<LocationSectionDTO?> GetAsync(Guid id);
     Task<List<LocationSectionDTO>> GetAllAsync();
     Task<LocationSectionDTO?> SaveAsync(LocationSectionDTO model);
     Task<LocationSectionDTO?> DeleteAsync(Guid id);
     Task<List<LocationSectionDTO>> GetAllByParentAsync(Guid id);
}
