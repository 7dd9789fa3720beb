using CMS;
using CMS.DataEngine;
using CMS.Helpers;

namespace BelreRia
{
	/// <summary>
	/// Class providing <see cref="MappedColumnInfo"/> management.
	/// </summary>
	public class MappedColumnInfoProvider : AbstractInfoProvider<MappedColumnInfo, MappedColumnInfoProvider>
	{
		/// <summary>
		/// Creates an instance of <see cref="MappedColumnInfoProvider"/>.
		/// </summary>
		public MappedColumnInfoProvider()
			: base(MappedColumnInfo.TYPEINFO)
		{
		}


		/// <summary>
		/// Returns a query for all the <see cref="MappedColumnInfo"/> objects.
		/// </summary>
		/// <returns>A query for all the <see cref="MappedColumnInfo"/> objects.</returns>
		public static ObjectQuery<MappedColumnInfo> GetMappedColumns()
		{
			// Returns an unexecuted query; callers add filters such as the profile ID before it
			// hits the database.
			return ProviderObject.GetObjectQuery();
		}


		/// <summary>
		/// Returns the <see cref="MappedColumnInfo"/> with specified ID.
		/// </summary>
		/// <param name="id"><see cref="MappedColumnInfo"/> ID.</param>
		/// <returns><see cref="MappedColumnInfo"/> with specified ID or null if it doesn't exist.</returns>
		public static MappedColumnInfo GetMappedColumnInfo(int id)
		{
			// Returns null when no mapping has this ID.
			return ProviderObject.GetInfoById(id);
		}


		/// <summary>
		/// Sets (update or insert) specified <see cref="MappedColumnInfo"/>.
		/// </summary>
		/// <param name="infoObj"><see cref="MappedColumnInfo"/> to be set.</param>
		public static void SetMappedColumnInfo(MappedColumnInfo infoObj)
		{
			// Inserts when the object has no ID yet and updates otherwise.
			ProviderObject.SetInfo(infoObj);
		}


		/// <summary>
		/// Deletes specified <see cref="MappedColumnInfo"/>.
		/// </summary>
		/// <param name="infoObj"><see cref="MappedColumnInfo"/> to be deleted.</param>
		public static void DeleteMappedColumnInfo(MappedColumnInfo infoObj)
		{
			ProviderObject.DeleteInfo(infoObj);
		}


		/// <summary>
		/// Deletes <see cref="MappedColumnInfo"/> with specified ID.
		/// </summary>
		/// <param name="id"><see cref="MappedColumnInfo"/> ID.</param>
		public static void DeleteMappedColumnInfo(int id)
		{
			// A missing ID yields null here, which is passed straight on to the delete call.
			MappedColumnInfo infoObj = GetMappedColumnInfo(id);
			// Deletion runs through the object overload so it follows the same path as deleting a
			// loaded object.
			DeleteMappedColumnInfo(infoObj);
		}
	}
}
