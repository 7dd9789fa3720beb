using System;
using System.Data;
using System.Runtime.Serialization;

using CMS;
using CMS.DataEngine;
using CMS.Helpers;

[assembly: RegisterObjectType(typeof(BelreRia.ProfileInfo), BelreRia.ProfileInfo.OBJECT_TYPE)]

namespace BelreRia
{
	/// <summary>
	/// Data container class for <see cref="ProfileInfo"/>.
	/// </summary>
	[Serializable]
	public class ProfileInfo : AbstractInfo<ProfileInfo>
	{
		/// <summary>
		/// Object type.
		/// </summary>
		public const string OBJECT_TYPE = "belreria.profile";


		/// <summary>
		/// Type information.
		/// </summary>
		public static readonly ObjectTypeInfo TYPEINFO = new ObjectTypeInfo(typeof(ProfileInfoProvider), OBJECT_TYPE, "BelreRia.Profile", "ProfileID", "ProfileLastModified", "ProfileGuid", "ProfileCodeName", "ProfileDisplayName", null, null, null, null)
		{
			ModuleName = "BelreRia",
			TouchCacheDependencies = true,
		};


		/// <summary>
		/// Gets or sets the ProfileID field value.
		/// </summary>
		[DatabaseField]
		public virtual int ProfileID
		{
			get
			{
				// 0 means the profile has not been saved yet.
				return ValidationHelper.GetInteger(GetValue("ProfileID"), 0);
			}
			set
			{
				SetValue("ProfileID", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileDisplayName field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfileDisplayName
		{
			get
			{
				return ValidationHelper.GetString(GetValue("ProfileDisplayName"), string.Empty);
			}
			set
			{
				SetValue("ProfileDisplayName", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileCodeName field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfileCodeName
		{
			get
			{
				return ValidationHelper.GetString(GetValue("ProfileCodeName"), string.Empty);
			}
			set
			{
				SetValue("ProfileCodeName", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileClassToMap field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfileClassToMap
		{
			get
			{
				// Names the object type the import targets; an empty string means none has been
				// chosen.
				return ValidationHelper.GetString(GetValue("ProfileClassToMap"), string.Empty);
			}
			set
			{
				SetValue("ProfileClassToMap", value);
			}
		}

		/// <summary>
		/// Gets or sets the ProfileCreateObject field value.
		/// </summary>
		[DatabaseField]
		public virtual bool ProfileCreateObject
		{
			get
			{
				// Defaults to true, so a profile with no stored value allows creating new objects.
				return ValidationHelper.GetBoolean(GetValue("ProfileCreateObject"), true);
			}
			set
			{
				SetValue("ProfileCreateObject", value);
			}
		}

		/// <summary>
		/// Gets or sets the ProfileCanUpdateObject field value.
		/// </summary>
		[DatabaseField]
		public virtual bool ProfileCanUpdateObject
		{
			get
			{
				// Defaults to true, so a profile with no stored value allows updating existing
				// objects.
				return ValidationHelper.GetBoolean(GetValue("ProfileCanUpdateObject"), true);
			}
			set
			{
				SetValue("ProfileCanUpdateObject", value);
			}
		}

		/// <summary>
		/// Gets or sets the ProfileDestinationPath field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfileDestinationPath
		{
			get
			{
				return ValidationHelper.GetString(GetValue("ProfileDestinationPath"), string.Empty);
			}
			set
			{
				// An empty destination path is stored as null and read back as an empty string.
				SetValue("ProfileDestinationPath", value, string.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the ProfilePostUpdateAction field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfilePostUpdateAction
		{
			get
			{
				return ValidationHelper.GetString(GetValue("ProfilePostUpdateAction"), string.Empty);
			}
			set
			{
				// An empty post-update action is stored as null and read back as an empty string.
				SetValue("ProfilePostUpdateAction", value, string.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the ProfileColumnIdentifier field value.
		/// </summary>
		[DatabaseField]
		public virtual int ProfileColumnIdentifier
		{
			get
			{
				// Holds an int reference; 0 reads as "no identifier column set" because 0 is
				// stored as null.
				return ValidationHelper.GetInteger(GetValue("ProfileColumnIdentifier"), 0);
			}
			set
			{
				SetValue("ProfileColumnIdentifier", value, 0);
			}
		}

		/// <summary>
		/// Gets or sets the ProfileFieldIdentifier field value.
		/// </summary>
		[DatabaseField]
		public virtual string ProfileFieldIdentifier
		{
			get
			{
				// An empty identifier field is stored as null and read as an empty string.
				return ValidationHelper.GetString(GetValue("ProfileFieldIdentifier"), string.Empty);
			}
			set
			{
				SetValue("ProfileFieldIdentifier", value, string.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the ProfileDownloadSample field value.
		/// </summary>
		public virtual string ProfileDownloadSample{
			// Lacks the DatabaseField attribute, unlike the other properties here.
			get
			{
				return ValidationHelper.GetString(GetValue("ProfileDownloadSample"), string.Empty);
			}
			set
			{
				SetValue("ProfileDownloadSample", value, string.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the ProfileGuid field value.
		/// </summary>
		[DatabaseField]
		public virtual Guid ProfileGuid
		{
			get
			{
				return ValidationHelper.GetGuid(GetValue("ProfileGuid"), Guid.Empty);
			}
			set
			{
				SetValue("ProfileGuid", value);
			}
		}


		/// <summary>
		/// Gets or sets the ProfileLastModified field value.
		/// </summary>
		[DatabaseField]
		public virtual DateTime ProfileLastModified
		{
			get
			{
				// Unset timestamps read as the CMS zero time.
				return ValidationHelper.GetDateTime(GetValue("ProfileLastModified"), DateTimeHelper.ZERO_TIME);
			}
			set
			{
				SetValue("ProfileLastModified", value);
			}
		}

		/// <summary>
		/// Deletes the object using appropriate provider.
		/// </summary>
		protected override void DeleteObject()
		{
			// Deletion goes through the provider rather than the row directly.
			ProfileInfoProvider.DeleteProfileInfo(this);
		}


		/// <summary>
		/// Updates the object using appropriate provider.
		/// </summary>
		protected override void SetObject()
		{
			// Insert and update share this path through the provider.
			ProfileInfoProvider.SetProfileInfo(this);
		}


		/// <summary>
		/// Constructor for de-serialization.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		protected ProfileInfo(SerializationInfo info, StreamingContext context)
			: base(info, context, TYPEINFO)
		{
		}


		/// <summary>
		/// Creates an empty instance of the <see cref="ProfileInfo"/> class.
		/// </summary>
		public ProfileInfo()
			: base(TYPEINFO)
		{
		}


		/// <summary>
		/// Creates a new instance of the <see cref="ProfileInfo"/> class from the given <see cref="DataRow"/>.
		/// </summary>
		/// <param name="dr">DataRow with the object data.</param>
		public ProfileInfo(DataRow dr)
			: base(TYPEINFO, dr)
		{
		}
	}
}
