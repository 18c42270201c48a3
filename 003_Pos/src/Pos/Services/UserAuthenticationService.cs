/*
 * Reads and writes the stored user rows through the DAL service. Each method calls the DAL without
 * awaiting anything, so its task is already complete when it is returned.
 */
using DBModel;
using DBModel.Models;

namespace Pos.Services
{
    /// <summary>
    /// The signed-in user of this terminal (user id, session token, working role), kept in the local database.
    /// </summary>
    public class UserAuthenticationService : IUserAuthenticationService
    {
        private readonly IDalService dalService;

        public UserAuthenticationService(IDalService dalService)
        {
            this.dalService = dalService;
        }

        public async Task<GenericModel<UserAuthenticationTB>> SearchAsync(GenericModel<UserAuthenticationTB> model)
        {
            try
            {
                // Matches rows not marked deleted whose UserId contains Filter; a null or empty
                // Filter matches every such row. Ldata gets the page at PagIdx of PagAmt rows, and
                // Total gets the count across all pages.
                model.Ldata = dalService.FindAll<UserAuthenticationTB>(data => data.Deleted == false &&
                    (string.IsNullOrEmpty(model.Filter) || data.UserId.Contains(model.Filter)), model.PagIdx, model.PagAmt);
                model.Total = dalService.Count<UserAuthenticationTB>(data => data.Deleted == false &&
                    (string.IsNullOrEmpty(model.Filter) || data.UserId.Contains(model.Filter)));
            }
            catch (Exception)
            {
            }
            // Errors are swallowed: the model comes back with Ldata and Total as they were, or
            // with only Ldata set if the count failed.
            return model;
        }

        public async Task<UserAuthenticationTB> GetAsync(Guid id)
        {
            return dalService.Get<UserAuthenticationTB>(id);
        }

        public async Task<List<UserAuthenticationTB>> GetAllAsync()
        {
            return dalService.GetAll<UserAuthenticationTB>();
        }

        public async Task<UserAuthenticationTB> SaveAsync(UserAuthenticationTB data)
        {
            return dalService.Save(data);
        }

        public async Task<UserAuthenticationTB> DeleteAsync(Guid id)
        {
            return dalService.Delete<UserAuthenticationTB>(id);
        }

        /// <summary>Signs the terminal's user out locally: removes the stored user.</summary>
        public async Task<UserAuthenticationTB> DeleteDefaultAsync()
        {
            // Picks the same row as GetFirstAsync. With no stored user it returns null and deletes
            // nothing.
            var current = dalService.First<UserAuthenticationTB>();
            return current == null ? null : dalService.Delete<UserAuthenticationTB>(current.Id);
        }

        public async Task<UserAuthenticationTB> GetFirstAsync()
        {
            return dalService.First<UserAuthenticationTB>();
        }
    }
}
