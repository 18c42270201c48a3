using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.EntityFrameworkCore;
using ShareServices.ClientServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Pos.Services
{
    public class PosTerminalSettingsService : IPosTerminalSettingsService
    {
        private readonly IDalService dalService;
        private readonly System.Text.Json.JsonSerializerOptions _options;

        public PosTerminalSettingsService(IDalService dalService)
        {
            this.dalService = dalService;
            this._options = new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true };
        }

        public async Task<DBModel.Models.GenericModel<PosTerminalSettingsTB>> SearchAsync(DBModel.Models.GenericModel<PosTerminalSettingsTB> model)
        {
            try
            {
                // Cleared first so a failed query returns no stale rows. If only the count fails,
                // Ldata keeps the page and Total stays 0.
                model.Ldata = null;
                model.Total = 0;

                // Null FromDate or ToDate leaves that bound open, and both bounds are inclusive.
                // Example: PagIdx 2 and PagAmt 20 skip 40 rows and take 20, ordered by
                // CreatedDate.
                model.Ldata = dalService.DBContext.Set<PosTerminalSettingsTB>().Where(data =>
              data.Deleted == false &&
              (model.FromDate == null || data.CreatedDate >= model.FromDate) &&
              (model.ToDate == null || data.CreatedDate <= model.ToDate)
          ).OrderBy(data => data.CreatedDate).Skip(model.PagIdx * model.PagAmt).Take(model.PagAmt).ToList();

                // Total counts every match, not just this page. Keep this filter identical to the
                // one above.
                model.Total = dalService.DBContext.Set<PosTerminalSettingsTB>().Where(data =>
              data.Deleted == false &&
              (model.FromDate == null || data.CreatedDate >= model.FromDate) &&
              (model.ToDate == null || data.CreatedDate <= model.ToDate)
          ).Count();

                return model;
            }
            catch (Exception)
            {
                return model;
            }
        }

        public async Task<PosTerminalSettingsTB> GetAsync(Guid id)
        {
            return dalService.Get<PosTerminalSettingsTB>(id);
        }

        public async Task<List<PosTerminalSettingsTB>> GetAllAsync()
        {
            return dalService.GetAll<PosTerminalSettingsTB>();
        }

        public async Task<PosTerminalSettingsTB> SaveAsync(PosTerminalSettingsTB data)
        {
            return dalService.Save(data);
        }

        public async Task<PosTerminalSettingsTB> DeleteAsync(Guid id)
        {
            return dalService.Delete<PosTerminalSettingsTB>(id);
        }

        public async Task<PosTerminalSettingsTB?> GetFirstAsync()
        {
            return dalService.First<PosTerminalSettingsTB>();
        }
    }
}
