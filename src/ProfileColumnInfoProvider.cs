using System;

using CMS;
using CMS.DataEngine;
using CMS.Helpers;

namespace BelreRia
{
	/// <summary>
	/// Class providing <see cref="ProfileColumnInfo"/> management.
	/// </summary>
	public class ProfileColumnInfoProvider : AbstractInfoProvider<ProfileColumnInfo, ProfileColumnInfoProvider>
	{
		/// <summary>
		/// Creates an instance of <see cref="ProfileColumnInfoProvider"/>.
		/// </summary>
		public ProfileColumnInfoProvider()
			: base(ProfileColumnInfo.TYPEINFO)
		{
		}


		/// <summary>
		/// Returns a query for all the <see cref="ProfileColumnInfo"/> objects.
		/// </summary>
		/// <returns>A query for all the <see cref="ProfileColumnInfo"/> objects.</returns>
		public static ObjectQuery<ProfileColumnInfo> GetProfileColumns()
		{
			// Unexecuted query; add a profile filter and order by the order column to get a
			// profile's columns in sequence.
			return ProviderObject.GetObjectQuery();
		}


		/// <summary>
		/// Returns the <see cref="ProfileColumnInfo"/> with specified ID.
		/// </summary>
		/// <param name="id"><see cref="ProfileColumnInfo"/> ID.</param>
		/// <returns><see cref="ProfileColumnInfo"/> with specified ID or null if it doesn't exist.</returns>
		public static ProfileColumnInfo GetProfileColumnInfo(int id)
		{
			// Returns null when no column has this ID.
			return ProviderObject.GetInfoById(id);
		}


		/// <summary>
		/// Returns the <see cref="ProfileColumnInfo"/> with specified name.
		/// </summary>
		/// <param name="name"><see cref="ProfileColumnInfo"/> name.</param>
        /// <returns><see cref="ProfileColumnInfo"/> with specified name or null if it doesn't exist.</returns>
		public static ProfileColumnInfo GetProfileColumnInfo(string name)
		{
			// Matches on the column name field, which the type info names as the code name.
			return ProviderObject.GetInfoByCodeName(name);
		}


		/// <summary>
		/// Sets (update or insert) specified <see cref="ProfileColumnInfo"/>.
		/// </summary>
		/// <param name="infoObj"><see cref="ProfileColumnInfo"/> to be set.</param>
		public static void SetProfileColumnInfo(ProfileColumnInfo infoObj)
		{
			// Inserts when the ID is unset, updates otherwise.
			ProviderObject.SetInfo(infoObj);
		}


		/// <summary>
		/// Deletes specified <see cref="ProfileColumnInfo"/>.
		/// </summary>
		/// <param name="infoObj"><see cref="ProfileColumnInfo"/> to be deleted.</param>
		public static void DeleteProfileColumnInfo(ProfileColumnInfo infoObj)
		{
			ProviderObject.DeleteInfo(infoObj);
		}


		/// <summary>
		/// Deletes <see cref="ProfileColumnInfo"/> with specified ID.
		/// </summary>
		/// <param name="id"><see cref="ProfileColumnInfo"/> ID.</param>
		public static void DeleteProfileColumnInfo(int id)
		{
			// A missing ID yields null, which goes straight to the delete call.
			ProfileColumnInfo infoObj = GetProfileColumnInfo(id);
			DeleteProfileColumnInfo(infoObj);
		}


		/// <summary>
		/// Moves the object up in the order.
		/// </summary>
		/// <param name="infoObj">Object to move up.</param>
		public static void MoveProfileColumnUp(ProfileColumnInfo infoObj)
		{
			// Swaps position using the order column set in the type info, so the object must
			// already be saved with a parent profile.
			infoObj.Generalized.MoveObjectUp();
		}


		/// <summary>
		/// Moves the object down in the order.
		/// </summary>
		/// <param name="infoObj">Object to move down.</param>
		public static void MoveProfileColumnDown(ProfileColumnInfo infoObj)
		{
			// Counterpart of moving up; moves the column one place later in its profile's order.
			infoObj.Generalized.MoveObjectDown();
		}
	}
}
