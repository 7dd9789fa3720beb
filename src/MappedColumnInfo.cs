using System;
using System.Data;
using System.Runtime.Serialization;

using CMS;
using CMS.DataEngine;
using CMS.Helpers;

[assembly: RegisterObjectType(typeof(BelreRia.MappedColumnInfo), BelreRia.MappedColumnInfo.OBJECT_TYPE)]

namespace BelreRia
{
	/// <summary>
	/// Data container class for <see cref="MappedColumnInfo"/>.
	/// </summary>
	[Serializable]
	public class MappedColumnInfo : AbstractInfo<MappedColumnInfo>
	{
		/// <summary>
		/// Object type.
		/// </summary>
		public const string OBJECT_TYPE = "belreria.mappedcolumn";


		/// <summary>
		/// Type information.
		/// </summary>
		public static readonly ObjectTypeInfo TYPEINFO = new ObjectTypeInfo(typeof(MappedColumnInfoProvider), OBJECT_TYPE, "BelreRia.MappedColumn", "MappedColumnID", "MappedColumnLastModified", "MappedColumnGuid", null, null, null, null, "MappedColumnProfileID", "belreria.profile")
		{
			ModuleName = "BelreRia",
			DependsOn = new System.Collections.Generic.List<ObjectDependency>()
			{
				new ObjectDependency("MappedColumnProfileColumnID", "BelreRia.profilecolumn", ObjectDependencyEnum.Required),
				new ObjectDependency("MappedColumnProfileID", "BelreRia.profile", ObjectDependencyEnum.Required)
			},
			TouchCacheDependencies = true,
		};


		/// <summary>
		/// Gets or sets the MappedColumnID field value.
		/// </summary>
		[DatabaseField]
		public virtual int MappedColumnID
		{
			get
			{
				return ValidationHelper.GetInteger(GetValue("MappedColumnID"), 0);
			}
			set
			{
				SetValue("MappedColumnID", value);
			}
		}


		/// <summary>
		/// Gets or sets the MappedColumnInputType field value.
		/// </summary>
		[DatabaseField]
		public virtual string MappedColumnInputType
		{
			get
			{
				// An unset input type reads as "celldata", so a mapping saved without one takes
				// its value from the spreadsheet cell.
				return ValidationHelper.GetString(GetValue("MappedColumnInputType"), @"celldata");
			}
			set
			{
				SetValue("MappedColumnInputType", value);
			}
		}


		/// <summary>
		/// Gets or sets the MappedColumnProfileColumnID field value.
		/// </summary>
		[DatabaseField]
		public virtual int MappedColumnProfileColumnID
		{
			get
			{
				return ValidationHelper.GetInteger(GetValue("MappedColumnProfileColumnID"), 0);
			}
			set
			{
				// Passing 0 as the null value stores a database null when no profile column is
				// linked, so the getter then returns 0 rather than a stale ID.
				SetValue("MappedColumnProfileColumnID", value, 0);
			}
		}


		/// <summary>
		/// Gets or sets the MappedColumnStaticInput field value.
		/// </summary>
		[DatabaseField]
		public virtual string MappedColumnStaticInput
		{
			get
			{
				return ValidationHelper.GetString(GetValue("MappedColumnStaticInput"), string.Empty);
			}
			set
			{
				// An empty static input is stored as null and read back as an empty string, so
				// null and empty cannot be told apart after saving.
				SetValue("MappedColumnStaticInput", value, string.Empty);
			}
		}


		/// <summary>
		/// Gets or sets the MappedColumnMacroExpression field value.
		/// </summary>
		[DatabaseField]
		public virtual string MappedColumnMacroExpression
		{
			get
			{
				return ValidationHelper.GetString(GetValue("MappedColumnMacroExpression"), string.Empty);
			}
			set
			{
				// Same rule as the static input: an empty expression is saved as null and reads
				// back as an empty string.
				SetValue("MappedColumnMacroExpression", value, string.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the MappedColumnIsAssignment field value
		/// </summary>
		[DatabaseField]
		public virtual bool MappedColumnIsAssignment
		{
			get
			{
				// Defaults to true, so a mapping with no stored value is treated as an assignment
				// to a field.
				return ValidationHelper.GetBoolean(GetValue("MappedColumnIsAssignment"), true);
			}
			set
			{
				SetValue("MappedColumnIsAssignment", value);
			}
		}

		/// <summary>
		/// Gets or sets the MappedColumnFieldToAssign field value.
		/// </summary>
		[DatabaseField]
		public virtual string MappedColumnFieldToAssign
		{
			get
			{
				return ValidationHelper.GetString(GetValue("MappedColumnFieldToAssign"), string.Empty);
			}
			set
			{
				// An empty field name is saved as null; readers should treat an empty string as
				// "no target field".
				SetValue("MappedColumnFieldToAssign", value, string.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the MappedColumnIsIdentifier field value.
		/// </summary>
		[DatabaseField]
		public virtual bool MappedColumnIsIdentifier
		{
			get
			{
				// Defaults to false, so a mapping only acts as an identifier when the flag is
				// explicitly stored as true.
				return ValidationHelper.GetBoolean(GetValue("MappedColumnIsIdentifier"), false);
			}
			set
			{
				SetValue("MappedColumnIsIdentifier", value);
			}
		}


		/// <summary>
		/// Gets or sets the MappedColumnProfileID field value.
		/// </summary>
		[DatabaseField]
		public virtual int MappedColumnProfileID
		{
			get
			{
				// Both this and the required dependency on the profile point at the parent
				// profile; the two must name the same profile or the mapping ends up under one
				// parent while depending on another.
				return ValidationHelper.GetInteger(GetValue("MappedColumnProfileID"), 0);
			}
			set
			{
				SetValue("MappedColumnProfileID", value);
			}
		}


		/// <summary>
		/// Gets or sets the MappedColumnGuid field value.
		/// </summary>
		[DatabaseField]
		public virtual Guid MappedColumnGuid
		{
			get
			{
				return ValidationHelper.GetGuid(GetValue("MappedColumnGuid"), Guid.Empty);
			}
			set
			{
				SetValue("MappedColumnGuid", value);
			}
		}


		/// <summary>
		/// Gets or sets the MappedColumnLastModified field value.
		/// </summary>
		[DatabaseField]
		public virtual DateTime MappedColumnLastModified
		{
			get
			{
				// Unset timestamps read as the CMS zero time rather than throwing, so compare
				// against that value to detect "never modified".
				return ValidationHelper.GetDateTime(GetValue("MappedColumnLastModified"), DateTimeHelper.ZERO_TIME);
			}
			set
			{
				SetValue("MappedColumnLastModified", value);
			}
		}

		/// <summary>
		/// Deletes the object using appropriate provider.
		/// </summary>
		protected override void DeleteObject()
		{
			// Routes deletion through the provider so provider-level handling runs, instead of
			// deleting the row directly.
			MappedColumnInfoProvider.DeleteMappedColumnInfo(this);
		}


		/// <summary>
		/// Updates the object using appropriate provider.
		/// </summary>
		protected override void SetObject()
		{
			// Insert and update both go through this path; the provider decides which by whether
			// the ID is set.
			MappedColumnInfoProvider.SetMappedColumnInfo(this);
		}


		/// <summary>
		/// Constructor for de-serialization.
		/// </summary>
		/// <param name="info">Serialization info.</param>
		/// <param name="context">Streaming context.</param>
		protected MappedColumnInfo(SerializationInfo info, StreamingContext context)
			: base(info, context, TYPEINFO)
		{
		}


		/// <summary>
		/// Creates an empty instance of the <see cref="MappedColumnInfo"/> class.
		/// </summary>
		public MappedColumnInfo()
			: base(TYPEINFO)
		{
		}


		/// <summary>
		/// Creates a new instance of the <see cref="MappedColumnInfo"/> class from the given <see cref="DataRow"/>.
		/// </summary>
		/// <param name="dr">DataRow with the object data.</param>
		public MappedColumnInfo(DataRow dr)
			: base(TYPEINFO, dr)
		{
		}
	}
}
