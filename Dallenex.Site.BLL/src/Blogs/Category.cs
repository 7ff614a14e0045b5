/*
 * Wraps the blog category data-access class so that each business-layer call runs in its own
 * database transaction. Every public method creates its own Provider, opens a connection, begins a
 * transaction, delegates to a CategoryData built on that Provider, commits, and closes the
 * connection in finally. On any exception it rolls back and rethrows the original exception.
 * Insert also draws a new key from the shared Unique counter table, so the counter bump and the
 * category row commit or roll back together. No state is kept between calls.
 */
namespace Dallenex.Site.BLL.Blogs{
	using System;
	using System.Collections;
	using Dallenex.Site.Data;
	using CategoryInfo = Dallenex.Site.Info.Blogs.Category;
	using CategoryData = Dallenex.Site.DAL.Blogs.Category;
	using UniqueInfo = Dallenex.Site.Info.Unique;
	using UniqueData = Dallenex.Site.DAL.Unique;

	public class Category
	{
		#region Constructor
		public Category()
		{
		}
		#endregion

		#region Methods

			#region Create

				public void Insert(CategoryInfo info)
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						// SetUnique returns the counter's previous value and has already stored
						// previous + 1, so adding one here gives the key it just wrote: a counter
						// of 41 becomes 42, and the category gets Unique 42.
						long unique = SetUnique(data);
						info.Unique =  unique + 1;
						CategoryData cd = new CategoryData(data);
						cd.Insert(info);
						data.CommitTransaction();
					}
					catch(Exception)
					{
						// Rolling back also undoes the counter update made by SetUnique, so a
						// failed insert does not advance the Category counter.
						data.RollbackTransaction();
						throw;
					}
					finally
					{
						data.CloseConnection();
					}
				}

				/// <summary>
				/// Reads the Category counter through the caller's Provider, writes it back
				/// incremented by one, and returns the value read before the increment. Because it
				/// uses the caller's connection and transaction, the counter update is committed or
				/// rolled back together with the insert.
				/// </summary>
				private long SetUnique(Provider data)
				{
					try
					{
						UniqueData ud = new UniqueData(data);
						long unique = ud.GetValue(UniqueInfo.Table.Category);
						UniqueInfo info = new UniqueInfo();
						info.Name = UniqueInfo.Table.Category;
						info.Value = unique + 1;
						ud.Update(info);
						return unique;
					}
					catch(Exception)
					{
						throw;
					}
				}

			#endregion

			#region Update

				public void Update(CategoryInfo info)
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						CategoryData cd = new CategoryData(data);
						cd.Update(info);
						data.CommitTransaction();
					}
					catch(Exception)
					{
						data.RollbackTransaction();
						throw;
					}
					finally
					{
						data.CloseConnection();
					}
				}

			#endregion

			#region Get

				public CategoryInfo GetCategory(long unique)
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						// Even this single read runs inside a transaction that is committed
						// afterward, following the same open, begin, commit and close sequence as
						// the writes.
						data.BeginTransaction();
						CategoryData cd = new CategoryData(data);
						CategoryInfo info = cd.GetCategory(unique);
						data.CommitTransaction();
						return info;
					}
					catch(Exception)
					{
						data.RollbackTransaction();
						throw;
					}
					finally
					{
						data.CloseConnection();
					}
				}

			#endregion

			#region List

				public IList GetCategories()
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						CategoryData cd = new CategoryData(data);
						IList	list = cd.GetCategories();
						data.CommitTransaction();
						return list;
					}
					catch(Exception)
					{
						data.RollbackTransaction();
						throw;
					}
					finally
					{
						data.CloseConnection();
					}
				}

				public IList GetHideCategories()
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						CategoryData cd = new CategoryData(data);
						IList	list = cd.GetHideCategories();
						data.CommitTransaction();
						return list;
					}
					catch(Exception)
					{
						data.RollbackTransaction();
						throw;
					}
					finally
					{
						data.CloseConnection();
					}
				}

				public IList GetDeleteCategories()
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						CategoryData cd = new CategoryData(data);
						IList	list = cd.GetDeleteCategories();
						data.CommitTransaction();
						return list;
					}
					catch(Exception)
					{
						data.RollbackTransaction();
						throw;
					}
					finally
					{
						data.CloseConnection();
					}
				}

			#endregion

		#endregion

	}
}
