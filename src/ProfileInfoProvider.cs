using CMS;
using CMS.DataEngine;
using CMS.Helpers;

namespace BelreRia
{
	/// <summary>
	/// Class providing <see cref="ProfileInfo"/> management.
	/// </summary>
	public class ProfileInfoProvider : AbstractInfoProvider<ProfileInfo, ProfileInfoProvider>
	{
		/// <summary>
		/// Creates an instance of <see cref="ProfileInfoProvider"/>.
		/// </summary>
		public ProfileInfoProvider()
			: base(ProfileInfo.TYPEINFO)
		{
		}


		/// <summary>
		/// Returns a query for all the <see cref="ProfileInfo"/> objects.
		/// </summary>
		/// <returns>A query for all the <see cref="ProfileInfo"/> objects.</returns>
		public static ObjectQuery<ProfileInfo> GetProfiles()
		{
			// Unexecuted query; callers add filters before it runs.
			return ProviderObject.GetObjectQuery();
		}


		/// <summary>
		/// Returns the <see cref="ProfileInfo"/> with specified ID.
		/// </summary>
		/// <param name="id"><see cref="ProfileInfo"/> ID.</param>
		/// <returns><see cref="ProfileInfo"/> with specified ID or null if it doesn't exist.</returns>
		public static ProfileInfo GetProfileInfo(int id)
		{
			// Returns null when no profile has this ID.
			return ProviderObject.GetInfoById(id);
		}


		/// <summary>
		/// Returns the <see cref="ProfileInfo"/> with specified name.
		/// </summary>
		/// <param name="name"><see cref="ProfileInfo"/> name.</param>
        /// <returns><see cref="ProfileInfo"/> with specified name or null if it doesn't exist.</returns>
		public static ProfileInfo GetProfileInfo(string name)
		{
			// Matches on the profile code name set in the type info.
			return ProviderObject.GetInfoByCodeName(name);
		}


		/// <summary>
		/// Sets (update or insert) specified <see cref="ProfileInfo"/>.
		/// </summary>
		/// <param name="infoObj"><see cref="ProfileInfo"/> to be set.</param>
		public static void SetProfileInfo(ProfileInfo infoObj)
		{
			// Inserts when the ID is unset, updates otherwise.
			ProviderObject.SetInfo(infoObj);
		}


		/// <summary>
		/// Deletes specified <see cref="ProfileInfo"/>.
		/// </summary>
		/// <param name="infoObj"><see cref="ProfileInfo"/> to be deleted.</param>
		public static void DeleteProfileInfo(ProfileInfo infoObj)
		{
			ProviderObject.DeleteInfo(infoObj);
		}


		/// <summary>
		/// Deletes <see cref="ProfileInfo"/> with specified ID.
		/// </summary>
		/// <param name="id"><see cref="ProfileInfo"/> ID.</param>
		public static void DeleteProfileInfo(int id)
		{
			// A missing ID yields null, which goes straight to the delete call.
			ProfileInfo infoObj = GetProfileInfo(id);
			DeleteProfileInfo(infoObj);
		}
	}
}
