// Part of the stand-in for the CMS host (stubs/): users (cms.user) and the signed-in user.
using CMS;
using CMS.DataEngine;
using CMS.Helpers;
using CMS.Membership;

[assembly: RegisterObjectType(typeof(UserInfo), UserInfo.OBJECT_TYPE)]

namespace CMS.Membership
{
    public class UserInfo : AbstractInfo<UserInfo>
    {
        public const string OBJECT_TYPE = "cms.user";

        public static readonly ObjectTypeInfo TYPEINFO = new ObjectTypeInfo(typeof(UserInfoProvider), OBJECT_TYPE, "cms.user", "UserID", null, null, "UserName", null, null, null, null, null);


        public UserInfo()
            : base(TYPEINFO)
        {
        }


        [DatabaseField]
        public int UserID
        {
            get { return ValidationHelper.GetInteger(GetValue("UserID"), 0); }
            set { SetValue("UserID", value); }
        }


        [DatabaseField]
        public string UserName
        {
            get { return ValidationHelper.GetString(GetValue("UserName"), string.Empty); }
            set { SetValue("UserName", value); }
        }


        [DatabaseField]
        public string FirstName
        {
            get { return ValidationHelper.GetString(GetValue("FirstName"), string.Empty); }
            set { SetValue("FirstName", value); }
        }


        [DatabaseField]
        public string LastName
        {
            get { return ValidationHelper.GetString(GetValue("LastName"), string.Empty); }
            set { SetValue("LastName", value); }
        }


        [DatabaseField]
        public string Email
        {
            get { return ValidationHelper.GetString(GetValue("Email"), string.Empty); }
            set { SetValue("Email", value); }
        }
    }


    public class UserInfoProvider : AbstractInfoProvider<UserInfo, UserInfoProvider>
    {
        public UserInfoProvider()
            : base(UserInfo.TYPEINFO)
        {
        }


        public static UserInfo GetUserInfo(int userId)
        {
            return ProviderObject.GetInfoById(userId);
        }


        public static ObjectQuery<UserInfo> GetUsers()
        {
            return ProviderObject.GetObjectQuery();
        }
    }


    public static class MembershipContext
    {
        /// <summary>
        /// The stand-in signs everyone in as the administrator.
        /// </summary>
        public static UserInfo AuthenticatedUser
        {
            get
            {
                // The real context gives the user of the current request, or the public user when
                // no one has signed in; here it is whichever user row is named administrator, and
                // null when there is no such row.
                return UserInfoProvider.GetUsers().WhereEquals("UserName", "administrator").FirstObject;
            }
        }
    }
}
