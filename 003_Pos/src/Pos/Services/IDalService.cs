using DBModel;
using Pos.Helper;

namespace Pos.Services
{
    /// <summary>
    /// Disposing the service disposes the shared DBContext.
    /// </summary>
    public interface IDalService : IDisposable
    {
        public ApplicationDbContext DBContext { get; set; }

        List<T> GetAll<T>() where T : class;

        List<T> GetAllAsNoTracking<T>() where T : class;

        List<T> GetAll<T>(int PageIdx, int PageAmt) where T : class, Identity;

        T Get<T>(Guid Id) where T : class;

        T Find<T>(System.Linq.Expressions.Expression<Func<T, bool>> match) where T : class;

        List<T> FindAll<T>(System.Linq.Expressions.Expression<Func<T, bool>> match) where T : class;

        List<T> FindAll<T>(System.Linq.Expressions.Expression<Func<T, bool>> match, int PageIdx, int PageAmt) where T : class, Identity;

        /// <summary>
        /// Inserts when Id is Guid.Empty and updates otherwise. Returns the entity reloaded by Id,
        /// or null on any failure.
        /// </summary>
        T Save<T>(T _Data) where T : class, Identity;

        T Delete<T>(Guid Id) where T : class;

        int Count<T>() where T : class;

        int Count<T>(System.Linq.Expressions.Expression<Func<T, bool>> match) where T : class;

        T First<T>(System.Linq.Expressions.Expression<Func<T, bool>> match) where T : class;

        T First<T>() where T : class;

        /// <summary>
        /// Stages the update only; call CommitAsync to write it.
        /// </summary>
        Task<T> UpdateAsync<T>(T entity) where T : class, Identity;

        Task<bool> CommitAsync(CancellationToken cancellationToken = default);
    }
}
