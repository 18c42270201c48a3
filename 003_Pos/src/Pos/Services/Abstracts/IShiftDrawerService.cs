/*
 * Checks an employee shift, with a flag for the closing case, and returns a bool; the interface
 * also declares Dispose.
 */
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using System.Threading.Tasks;

namespace Pos.Services
{

    public interface IShiftDrawerService
    {
        Task<bool> CheckEmployeeShift(bool closeShift = false);
        void Dispose();
    }
}
