/*
 * These tests check the module's macro methods by resolving macro text through the platform's
 * MacroResolver, and they exercise the profile, profile column and mapped column providers
 * directly. Macro results come back as strings, so field lists are newline-joined and booleans
 * read "True" or "False". The provider tests save records, read them back by ID and by name, and
 * then delete them, covering defaults and column ordering.
 */
using System.Linq;

using CMS.MacroEngine;

using Xunit;

namespace BelreRia.Tests
{
    /// <summary>
    /// J1–J4 and J8: the module's start, its macros and its profile data.
    /// </summary>
    public class ProfileDataTests : Host
    {
        private static string Resolve(string macro)
        {
            // The shared resolver instance only knows the module's methods once they are
            // registered at module start.
            return MacroResolver.GetInstance().ResolveMacros(macro);
        }


        [Fact]
        public void ModuleStartRegistersTheMacroMethods()
        {
            DefineClass("table");
            // A result of "True" for cms.root shows the method is registered and recognises the
            // root page type.
            Assert.Equal("True", Resolve("{% CustomClassIsDocumentType(\"cms.root\") %}"));
        }


        [Fact]
        public void ClassFieldsListTheClassThenSkuThenDocumentColumns()
        {
            // The ":decimal" suffix sets the field type only; the listed name is plain "Amount".
            string table = DefineClass("table", "Code", "Amount:decimal");
            string page = DefineClass("page", "Title");
            string product = DefineClass("product", "Colour");
            // Expected order: the class's own fields first, then the SKU columns for products
            // only, then the document columns for pages and products. A product with Colour
            // therefore gives "Colour", then SKUID and the rest, then NodeID and the rest.
            string document = "NodeID\nNodeAliasPath\nNodeParentID\nNodeClassName\nNodeSiteID\nNodeSKUID\nDocumentName\nDocumentSKUName\nDocumentSKUDescription\nDocumentSKUShortDescription";
            string sku = "SKUID\nSKUNumber\nSKUName\nSKUPrice\nSKUDescription\nSKUShortDescription";

            Assert.Equal("Code\nAmount", Resolve("{% CustomGetClassFields(\"" + table + "\") %}"));
            Assert.Equal("Title\n" + document, Resolve("{% CustomGetClassFields(\"" + page + "\") %}"));
            Assert.Equal("Colour\n" + sku + "\n" + document, Resolve("{% CustomGetClassFields(\"" + product + "\") %}"));
            // An unknown class resolves to an empty string rather than an error.
            Assert.Equal("", Resolve("{% CustomGetClassFields(\"test.none\") %}"));
            // Three macros in one string are resolved together and joined by "|", giving page,
            // table and unknown class in that order.
            Assert.Equal("True|False|False", Resolve("{% CustomClassIsDocumentType(\"" + page + "\") %}|{% CustomClassIsDocumentType(\"" + table + "\") %}|{% CustomClassIsDocumentType(\"test.none\") %}"));
        }


        [Fact]
        public void ProfileFieldsFollowTheProfileClass()
        {
            string table = DefineClass("table", "Code", "Name");
            var profile = new ProfileInfo { ProfileDisplayName = "Fields", ProfileCodeName = "fields", ProfileClassToMap = table };
            // Saving through the provider assigns the ProfileID that the macro text uses.
            ProfileInfoProvider.SetProfileInfo(profile);

            Assert.Equal("Code\nName", Resolve("{% CustomGetClassFieldsByProfile(" + profile.ProfileID + ") %}"));
            // ID 0 matches no profile and resolves to an empty string.
            Assert.Equal("", Resolve("{% CustomGetClassFieldsByProfile(0) %}"));
        }


        [Fact]
        public void ProfilesColumnsAndMappingsAreSavedReadUpdatedAndDeleted()
        {
            var profile = new ProfileInfo { ProfileDisplayName = "Crud", ProfileCodeName = "crud", ProfileClassToMap = "cms.user" };
            ProfileInfoProvider.SetProfileInfo(profile);
            var column = new ProfileColumnInfo { ProfileColumnName = "CrudEmail", ProfileColumnDisplayName = "E-mail", ProfileColumnProfileID = profile.ProfileID, ProfileColumnOrder = 1 };
            ProfileColumnInfoProvider.SetProfileColumnInfo(column);
            var mapping = new MappedColumnInfo { MappedColumnProfileID = profile.ProfileID, MappedColumnProfileColumnID = column.ProfileColumnID, MappedColumnFieldToAssign = "Email" };
            MappedColumnInfoProvider.SetMappedColumnInfo(mapping);

            ProfileInfo byId = ProfileInfoProvider.GetProfileInfo(profile.ProfileID);
            Assert.Equal("crud", byId.ProfileCodeName);
            // ProfileCreateObject and ProfileGuid were never set, so these checks show the
            // defaults the save applies.
            Assert.True(byId.ProfileCreateObject);
            Assert.NotEqual(System.Guid.Empty, byId.ProfileGuid);
            Assert.Equal(profile.ProfileID, ProfileInfoProvider.GetProfileInfo("crud").ProfileID);
            Assert.Equal(column.ProfileColumnID, ProfileColumnInfoProvider.GetProfileColumnInfo("CrudEmail").ProfileColumnID);
            // The mapping was saved without an input type and reads back as "celldata".
            Assert.Equal("celldata", MappedColumnInfoProvider.GetMappedColumnInfo(mapping.MappedColumnID).MappedColumnInputType);

            byId.ProfileCanUpdateObject = false;
            byId.ProfileDestinationPath = "";
            byId.Update();
            Assert.False(ProfileInfoProvider.GetProfileInfo(profile.ProfileID).ProfileCanUpdateObject);

            // Deletion runs from mapping to column to profile, and each lookup afterwards returns
            // null.
            MappedColumnInfoProvider.DeleteMappedColumnInfo(mapping.MappedColumnID);
            ProfileColumnInfoProvider.DeleteProfileColumnInfo(column);
            ProfileInfoProvider.DeleteProfileInfo(profile.ProfileID);
            Assert.Null(MappedColumnInfoProvider.GetMappedColumnInfo(mapping.MappedColumnID));
            Assert.Null(ProfileColumnInfoProvider.GetProfileColumnInfo(column.ProfileColumnID));
            Assert.Null(ProfileInfoProvider.GetProfileInfo("crud"));
        }


        [Fact]
        public void MovingAColumnSwapsItsOrderWithItsNeighbourInTheSameProfile()
        {
            var profile = new ProfileInfo { ProfileDisplayName = "Order", ProfileCodeName = "order", ProfileClassToMap = "cms.user" };
            profile.Insert();
            var other = new ProfileInfo { ProfileDisplayName = "Other", ProfileCodeName = "other", ProfileClassToMap = "cms.user" };
            other.Insert();
            // A column in another profile shares order 2 with B, to show that moves stay inside
            // one profile.
            new ProfileColumnInfo { ProfileColumnName = "Elsewhere", ProfileColumnProfileID = other.ProfileID, ProfileColumnOrder = 2 }.Insert();
            var columns = new[] { "A", "B", "C" }.Select((name, i) => new ProfileColumnInfo { ProfileColumnName = name, ProfileColumnProfileID = profile.ProfileID, ProfileColumnOrder = i + 1 }).ToList();
            columns.ForEach(c => c.Insert());
            // The order is re-queried on every call, sorted by ProfileColumnOrder, with the column
            // names concatenated.
            System.Func<string> order = () => string.Concat(ProfileColumnInfoProvider.GetProfileColumns()
                .WhereEquals("ProfileColumnProfileID", profile.ProfileID).OrderBy("ProfileColumnOrder").TypedResult.Select(c => c.ProfileColumnName));

            // Trace: A1 B2 C3. Moving B up swaps it with A, giving "BAC". Moving it down twice
            // gives A1 B2 C3, then A1 C2 B3, which is "ACB".
            ProfileColumnInfoProvider.MoveProfileColumnUp(columns[1]);
            Assert.Equal("BAC", order());
            ProfileColumnInfoProvider.MoveProfileColumnDown(columns[1]);
            ProfileColumnInfoProvider.MoveProfileColumnDown(columns[1]);
            Assert.Equal("ACB", order());
            // B is already last, so another move down leaves the order unchanged.
            ProfileColumnInfoProvider.MoveProfileColumnDown(columns[1]);
            Assert.Equal("ACB", order());
            // The other profile's column keeps order 2 through every swap.
            Assert.Equal(2, ProfileColumnInfoProvider.GetProfileColumnInfo("Elsewhere").ProfileColumnOrder);
        }
    }
}
