using System;
using System.Data;
using System.Runtime.Serialization;

using CMS;
using CMS.DataEngine;
using CMS.Helpers;

[assembly: RegisterObjectType(typeof(BelreRia.ProfileColumnInfo), BelreRia.ProfileColumnInfo.OBJECT_TYPE)]

namespace BelreRia
{
	/// <summary>
	/// Data container class for <see cref="ProfileColumnInfo"/>.
	/// </summary>
	[Serializable]
	public class ProfileColumnInfo : AbstractInfo<ProfileColumnInfo>
	{
		/// <summary>
		/// Object type.
		/// </summary>
		public const string OBJECT_TYPE = "belreria.profilecolumn";


		/// <summary>
		/// Type information.
		/// </summary>
		public static readonly ObjectTypeInfo TYPEINFO = new ObjectTypeInfo(typeof(ProfileColumnInfoProvider), OBJECT_TYPE, "BelreRia.ProfileColumn", "ProfileColumnID", "ProfileColumnLastModified", "ProfileColumnGuid", "ProfileColumnName", "ProfileColumnDisplayName", null, null, "ProfileColumnProfileID", "belreria.profile")
		{
			ModuleName = "BelreRia",
			DependsOn = new System.Collections.Generic.List<ObjectDependency>()
			{
				new ObjectDependency("ProfileColumnProfileID", "BelreRia.profile", ObjectDependencyEnum.Required)
			},
			TouchCacheDependencies = true,
			OrderColumn = "ProfileColumnOrder",
		};


		/// <summary>
		/// Gets or sets the ProfileColumnID field value.
		/// </summary>
		[DatabaseField]
		public virtual int ProfileColumnID
		{
			get
			{
				// A value of 0 means the column has not been saved yet.
				return ValidationHelper.GetInteger(GetValue("ProfileColumnID"), 0);
			}
			set
			{
				SetValue("ProfileColumnID", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileColumnDisplayName field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfileColumnDisplayName
		{
			get
			{
				return ValidationHelper.GetString(GetValue("ProfileColumnDisplayName"), string.Empty);
			}
			set
			{
				// Unlike sample data, an empty display name is stored as an empty string rather
				// than null.
				SetValue("ProfileColumnDisplayName", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileColumnName field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfileColumnName
		{
			get
			{
				return ValidationHelper.GetString(GetValue("ProfileColumnName"), string.Empty);
			}
			set
			{
				// This is the code name in the type info, so lookups by name match against it.
				SetValue("ProfileColumnName", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileColumnSampleData field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfileColumnSampleData
		{
			get
			{
				return ValidationHelper.GetString(GetValue("ProfileColumnSampleData"), string.Empty);
			}
			set
			{
				// An empty sample is stored as null and read back as an empty string.
				SetValue("ProfileColumnSampleData", value, string.Empty);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileColumnOrder field value.
		/// </summary>
		[DatabaseField]
		public virtual int ProfileColumnOrder
		{
			get
			{
				// Drives ordering via the type info's order column; unset rows read as 0 and so
				// sort before any ordered column.
				return ValidationHelper.GetInteger(GetValue("ProfileColumnOrder"), 0);
			}
			set
			{
				// Storing 0 as null means order 0 and "no order" are the same value once saved.
				SetValue("ProfileColumnOrder", value, 0);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileColumnProfileID field value.
		/// </summary>
		[DatabaseField]
		public virtual int ProfileColumnProfileID
		{
			get
			{
				// This is the parent profile; the type info's ordering and the up/down moves work
				// among columns of the same parent.
				return ValidationHelper.GetInteger(GetValue("ProfileColumnProfileID"), 0);
			}
			set
			{
				SetValue("ProfileColumnProfileID", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileColumnGuid field value.
		/// </summary>
		[DatabaseField]
		public virtual Guid ProfileColumnGuid
		{
			get
			{
				return ValidationHelper.GetGuid(GetValue("ProfileColumnGuid"), Guid.Empty);
			}
			set
			{
				SetValue("ProfileColumnGuid", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileColumnLastModified field value.
		/// </summary>
		[DatabaseField]
		public virtual DateTime ProfileColumnLastModified
		{
			get
			{
				// Unset timestamps read as the CMS zero time.
				return ValidationHelper.GetDateTime(GetValue("ProfileColumnLastModified"), DateTimeHelper.ZERO_TIME);
			}
			set
			{
				SetValue("ProfileColumnLastModified", value);
			}
		}

		/// <summary>
		/// Deletes the object using appropriate provider.
		/// </summary>
		protected override void DeleteObject()
		{
			// Deletion goes through the provider rather than removing the row directly.
			ProfileColumnInfoProvider.DeleteProfileColumnInfo(this);
		}


		/// <summary>
		/// Updates the object using appropriate provider.
		/// </summary>
		protected override void SetObject()
		{
			// Insert and update share this path through the provider.
			ProfileColumnInfoProvider.SetProfileColumnInfo(this);
		}


		/// <summary>
		/// Constructor for de-serialization.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		protected ProfileColumnInfo(SerializationInfo info, StreamingContext context)
			: base(info, context, TYPEINFO)
		{
		}


		/// <summary>
		/// Creates an empty instance of the <see cref="ProfileColumnInfo"/> class.
		/// </summary>
		public ProfileColumnInfo()
			: base(TYPEINFO)
		{
		}


		/// <summary>
		/// Creates a new instance of the <see cref="ProfileColumnInfo"/> class from the given <see cref="DataRow"/>.
		/// </summary>
		/// <param name="dr">DataRow with the object data.</param>
		public ProfileColumnInfo(DataRow dr)
			: base(TYPEINFO, dr)
		{
		}
	}
}
