/*
 * Declares a generic data-access contract over an ApplicationDbContext: lookup by Guid or
 * predicate, first-match and count queries, saving and deleting, and an async update and commit.
 */
using DBModel;
using Pos.Helper;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Pos.Services
{
    public interface IDalService
    {
        ApplicationDbContext DBContext { get; set; }
        List<T> GetAll<T>() where T : class;
        /// <summary>
        /// The paging overloads, like Save and UpdateAsync, are limited to types implementing
        /// Identity.
        /// </summary>
        List<T> GetAll<T>(int PageIdx, int PageAmt) where T : class, Identity;
        T Get<T>(Guid Id) where T : class;
        T Find<T>(Expression<Func<T, bool>> match) where T : class;
        List<T> FindAll<T>(Expression<Func<T, bool>> match) where T : class;
        List<T> FindAll<T>(Expression<Func<T, bool>> match, int PageIdx, int PageAmt) where T : class, Identity;
        T Save<T>(T _Data) where T : class, Identity;
        T Delete<T>(Guid Id) where T : class;
        int Count<T>() where T : class;
        int Count<T>(Expression<Func<T, bool>> match) where T : class;
        T First<T>(Expression<Func<T, bool>> match) where T : class;
        T First<T>() where T : class;
        Task<T> UpdateAsync<T>(T entity) where T : class, Identity; 
        Task<bool> CommitAsync(CancellationToken cancellationToken = default);
    }
}
