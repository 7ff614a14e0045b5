/*
 * Manages banners for the business layer by running each call through its own Provider connection
 * and transaction around the banner data-access class. Each public method opens a connection,
 * begins a transaction, delegates to the data-access class, commits, and closes the connection in
 * finally, rolling back and rethrowing on failure. Insert first advances the Banner entry of the
 * shared Unique counter table through SetUnique. It then uses the new counter value as the
 * banner's key, all within one transaction.
 */
namespace Dallenex.Site.BLL.General{
	using System;
	using System.Collections;
	using Dallenex.Site.Data;
	using BannerInfo = Dallenex.Site.Info.General.Banner;
	using BannerData = Dallenex.Site.DAL.General.Banner;
	using UniqueInfo = Dallenex.Site.Info.Unique;
	using UniqueData = Dallenex.Site.DAL.Unique;

	public class Banner
	{
		#region Constructor
		public Banner()
		{
		}
		#endregion

		#region Methods

			#region Create

				public void Insert(BannerInfo info)
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						long unique = SetUnique(data);
						// SetUnique hands back the value from before its increment, so unique + 1
						// equals the counter now stored: a stored 7 becomes 8, and the banner is
						// inserted with Unique 8.
						info.Unique =  unique + 1;
						BannerData bd = new BannerData(data);
						bd.Insert(info);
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

				/// <summary>
				/// Uses the Banner counter name both to read the value and to write it back. It
				/// works on the Provider passed in, so its update shares the caller's transaction.
				/// </summary>
				private long SetUnique(Provider data)
				{
					try
					{
						UniqueData ud = new UniqueData(data);
						long unique = ud.GetValue(UniqueInfo.Table.Banner);
						UniqueInfo info = new UniqueInfo();
						info.Name = UniqueInfo.Table.Banner;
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

				public void Update(BannerInfo info)
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						BannerData bd = new BannerData(data);
						bd.Update(info);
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

				public BannerInfo GetBanner(long unique)
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						BannerData bd = new BannerData(data);
						BannerInfo info = bd.GetBanner(unique);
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

				public IList GetBanners()
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						BannerData bd = new BannerData(data);
						IList	list = bd.GetBanners();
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

				/// <summary>
				/// Uses the same transaction wrapping as GetBanners, and the data-access call
				/// decides which banners count as expired.
				/// </summary>
				public IList GetExpireBanners()
				{
					Provider data = new Provider();
					try
					{
						data.OpenConnection();
						data.BeginTransaction();
						BannerData bd = new BannerData(data);
						IList	list = bd.GetExpireBanners();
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
