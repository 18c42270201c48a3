/*
 * Declares customer operations on CustomerDTO. SaveAsync and the username and phone lookups return
 * an ApiResponseDTO wrapper rather than a bare nullable DTO, while GetPosCustomerAsync takes no
 * argument.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface ICustomerService
{
    Task<GenericModel<CustomerDTO>> SearchAsync(GenericModel<CustomerDTO> Customer);
    Task<CustomerDTO?> GetAsync(Guid id);
    Task<List<CustomerDTO>> GetAllAsync();
    Task<ApiResponseDTO<CustomerDTO>> SaveAsync(CustomerDTO model);
    Task<CustomerDTO?> DeleteAsync(Guid id);
    Task<ApiResponseDTO<CustomerDTO>> GetByUserNameAsync(string username);
    Task<ApiResponseDTO<CustomerDTO>> GetByPhoneNumberAsync(string phoneNumber);
    Task<CustomerDTO?> GetPosCustomerAsync();
}
