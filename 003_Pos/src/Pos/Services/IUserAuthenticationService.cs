/*
 * Declares an asynchronous data-access contract for user authentication records keyed by Guid. It
 * has the same shape as the station settings contract but adds a delete for a default record.
 */
using DBModel;
using DBModel.Models;

namespace Pos.Services
{

    public interface IUserAuthenticationService
    {
        Task<GenericModel<UserAuthenticationTB>> SearchAsync(GenericModel<UserAuthenticationTB> model);
        Task<UserAuthenticationTB> GetAsync(Guid id);
        Task<List<UserAuthenticationTB>> GetAllAsync();
        Task<UserAuthenticationTB> SaveAsync(UserAuthenticationTB data);
        Task<UserAuthenticationTB> DeleteAsync(Guid id);
        /// <summary>
        /// Takes no id, so the implementation decides which record counts as the default.
        /// </summary>
        Task<UserAuthenticationTB> DeleteDefaultAsync();
        Task<UserAuthenticationTB> GetFirstAsync();
    }
}
