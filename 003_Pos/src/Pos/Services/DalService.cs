using DBModel;
using Microsoft.EntityFrameworkCore;
using Pos.Helper;
using System.Linq.Expressions;

namespace Pos.Services
{
	/// <summary>
	/// Generic data access over ApplicationDbContext. Every method except UpdateAsync catches all
	/// exceptions and returns null, 0 or false, so a null result can mean either no match or a
	/// failure.
	/// </summary>
	public class DalService : IDalService
	{
		public ApplicationDbContext DBContext { get; set; }

		public DalService(ApplicationDbContext dbContext)
		{
			DBContext = dbContext;
			// EnsureCreated builds the database and schema when they are absent, so a fresh device
			// works on first use; it does not apply migrations.
			DBContext.Database.EnsureCreated();
		}

		public  List<T> GetAll<T>() where T : class
		{
			try
			{
				return DBContext.Set<T>().ToList();
			}
			catch (Exception)
			{
			}
			return null;
		}

		public List<T> GetAllAsNoTracking<T>() where T : class
		{
			try
			{
				return DBContext.Set<T>().AsNoTracking().ToList();
			}
			catch (Exception)
			{
			}
			return null;
		}

		public  List<T> GetAll<T>(int PageIdx, int PageAmt) where T : class, Identity
		{
			try
			{
				// Paging is zero-based: PageIdx 2 with PageAmt 10 skips 20 rows and returns rows
				// 21–30. Ordering by Id keeps pages stable between calls.
				return DBContext.Set<T>().OrderBy(pp => pp.Id).Skip(PageIdx * PageAmt).Take(PageAmt).ToList();
			}
			catch (Exception)
			{
			}
			return null;
		}
		public  T Get<T>(Guid Id) where T : class
		{
			try
			{
				return (T)DBContext.Set<T>().Find(Id);
			}
			catch { }
			return null;
		}

		public  T Find<T>(Expression<Func<T, bool>> match) where T : class
		{
			try
			{
				return DBContext.Set<T>().FirstOrDefault(match);
			}
			catch (Exception)
			{
			}
			return null;
		}

		public  List<T> FindAll<T>(Expression<Func<T, bool>> match) where T : class
		{
			try
			{
				return DBContext.Set<T>().Where(match).ToList();
			}
			catch (Exception)
			{
			}
			return null;
		}

		public  List<T> FindAll<T>(Expression<Func<T, bool>> match, int PageIdx, int PageAmt) where T : class, Identity
		{
			try
			{
				return DBContext.Set<T>().Where(match).OrderBy(pp => pp.Id).Skip(PageIdx * PageAmt).Take(PageAmt).ToList();
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Stamps UpdatedDate on every save, and CreatedDate only on insert.
		/// </summary>
		public  T Save<T>(T _Data) where T : class, Identity
		{
			try
			{
				_Data.UpdatedDate = DateTime.Now;
				// An empty Id marks a new entity; any other Id is treated as an existing row and
				// updated.
				if (_Data.Id != Guid.Empty)
				{
					DBContext.Set<T>().Update(_Data);
				}
				else
				{
					_Data.CreatedDate = DateTime.Now;
					DBContext.Set<T>().Attach(_Data);
					DBContext.Set<T>().Add(_Data);
				}
				DBContext.SaveChanges();
				return  Get<T>(_Data.Id);
			}
			catch (Exception)
			{
			}
			return null;
		}

		public  T Delete<T>(Guid Id) where T : class
		{
			try
			{
				T Obj = null;
				Obj = (T)DBContext.Set<T>().Find(Id);
				// When no row has this Id, Find gives null, Remove throws, and Delete returns
				// null.
				DBContext.Set<T>().Remove(Obj);
				DBContext.SaveChanges();
				return Obj;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public  int Count<T>() where T : class
		{
			try
			{
				return DBContext.Set<T>().Count();
			}
			catch { }
			return 0;
		}

		public  int Count<T>(Expression<Func<T, bool>> match) where T : class
		{
			try
			{
				return DBContext.Set<T>().Where(match).Count();
			}
			catch { }
			return 0;
		}

		public  T First<T>(Expression<Func<T, bool>> match) where T : class
		{
			try
			{
				return DBContext.Set<T>().Where(match).FirstOrDefault();
			}
			catch (Exception)
			{
			}
			return null;
		}

		public  T First<T>() where T : class
		{
			try
			{
				return DBContext.Set<T>().FirstOrDefault();
			}
			catch { }
			return null;
		}


		/// <summary>
		/// Only marks the entity modified and stamps UpdatedDate; nothing is written until
		/// CommitAsync. Exceptions here are not caught.
		/// </summary>
		public async Task<T> UpdateAsync<T>(T entity) where T : class, Identity
		{
			entity.UpdatedDate = DateTime.Now;
			DBContext.Set<T>().Update(entity);
			return entity;
		}

		/// <summary>
		/// Returns false on any save failure, including cancellation.
		/// </summary>
		public async Task<bool> CommitAsync(CancellationToken cancellationToken = default)
		{
			bool commit = false;
			try
			{
				await DBContext.SaveChangesAsync(cancellationToken);
				commit = true;
			}
			catch (Exception)
			{
			}
			return commit;
		}

		public void Dispose()
		{
			try
			{
				DBContext?.Dispose();
			}
			catch { }
		}

	}

}
