/*
 * Declares asynchronous search, get by Guid, full list, save and delete for VirtualPrinterDTO
 * records.
 */
using DBModel.Models;

using DBModel;

namespace ShareServices.ClientServices;

public interface IVirtualPrinterService
{
	Task<GenericModel<VirtualPrinterDTO>> SearchAsync(GenericModel<VirtualPrinterDTO> VirtualPrinter);
	Task<VirtualPrinterDTO> GetAsync(Guid id);
	Task<List<VirtualPrinterDTO>> GetAllAsync();
	Task<VirtualPrinterDTO> SaveAsync(VirtualPrinterDTO model);
	Task<VirtualPrinterDTO> DeleteAsync(Guid id);
}
