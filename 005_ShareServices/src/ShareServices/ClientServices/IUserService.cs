/*
 * Declares the user contract: a GenericModel search, lists of all users or sellers, and lookups by
 * string id, name or code. Save, delete and password change return ApiResponse, the report comes
 * back as a Stream, and GetUserId returns a string. Unlike most of these services, user ids are
 * strings and several method names lack the Async suffix.
 */
using DBModel.DTO;
using DBModel.Models;

namespace ShareServices.ClientServices;

public interface IUserService
{
    Task<GenericModel<UserDTO>> SearchAsync(GenericModel<UserDTO> model);
    Task<List<UserDTO>> GetAll();
    Task<List<UserDTO>> GetAllSellers();
    Task<UserDTO> Get(string Id);
    Task<ApiResponse> Save(UserDTO data);
    Task<ApiResponse> Delete(string Id);
    Task<ApiResponse> ChangePsw(UserChangePswDTO data);
    Task<UserDTO> GetByName(string name);
    Task<Stream> GetReport(GenericModel<UserDTO> model);
    Task<string> GetUserId();
    Task<UserDTO> GetByCode(string code);
}
