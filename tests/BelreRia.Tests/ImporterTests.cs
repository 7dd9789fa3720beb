/*
 * Each test runs rows built from "Header=value" strings through one importer kind against a
 * profile set up with the Host helpers, then reads the stored objects back through the platform
 * providers. Most tests first check which import type ImportHelper reports for the profile's
 * class, then call Execute, whose result tells whether the row saved. Failure tests count log
 * entries under an event code before and after a run and compare the two counts. Later tests cover
 * mapping sources, identifier flags, the post-update macro, header validation and the user and
 * data-class update helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelreRia.BelreRia.CMSModules.Importers;
using BelreRia.Helpers;

using CMS.CustomTables;
using CMS.DataEngine;
using CMS.DocumentEngine;
using CMS.Ecommerce;
using CMS.MacroEngine;
using CMS.Membership;
using CMS.OnlineForms;

using Xunit;

namespace BelreRia.Tests
{
    /// <summary>
    /// J5a–J5e and the J5* rules: each import kind, through the import type that ImportHelper gives
    /// and the importer the import page picks for it.
    /// </summary>
    public class ImporterTests : Host
    {
        [Fact]
        public void ObjectRowsCreateThenUpdateUsers()
        {
            // A fresh GUID login keeps this user apart from any other cms.user rows, because the
            // user table is not tied to a class defined by the test.
            string login = "user" + Guid.NewGuid().ToString("N");
            // The first argument after the class is the field rows are matched on, and the rest
            // are the profile's columns in order, as the header checks in the spreadsheet test
            // show.
            ProfileInfo profile = Profile("cms.user", "UserName", "Login", "Mail");
            Map(profile, "Mail", "Email");
            Assert.Equal(ImportTypeEnum.OBJECT, ImportHelper.GetImportType(profile.ProfileID));
            var importer = new DataClassImporter();

            // The first row creates the user and the second, with the same login, updates it, so
            // both calls return true.
            Assert.True(importer.Execute(Row("Login=" + login, "Mail=a@example.org"), profile.ProfileID));
            Assert.True(importer.Execute(Row("Login=" + login, "Mail=b@example.org"), profile.ProfileID));
            // The final asserts show that neither row handed to AssertSkips left a trace: the
            // third email was not written and the other login was never created.
            AssertSkips(profile, importer, Row("Login=" + login, "Mail=c@example.org"), Row("Login=other" + login, "Mail=d@example.org"));

            // Single proves the second row updated the first user instead of adding a duplicate.
            Assert.Equal("b@example.org", Assert.Single(UserInfoProvider.GetUsers().WhereEquals("UserName", login).TypedResult).Email);
            Assert.Null(UserInfoProvider.GetUsers().WhereEquals("UserName", "other" + login).FirstObject);
        }


        [Fact]
        public void PageRowsCreatePagesUnderTheDestinationPathThenUpdateThem()
        {
            string page = DefineClass("page", "Code");
            ProfileInfo profile = Profile(page, "Code", "Code", "Title");
            Map(profile, "Title", "DocumentName");
            // The class name that DefineClass returns for a page type is enough for ImportHelper
            // to choose TREENODE.
            Assert.Equal(ImportTypeEnum.TREENODE, ImportHelper.GetImportType(profile.ProfileID));
            var importer = new TreeNodeImporter();

            Assert.True(importer.Execute(Row("Code=P1", "Title=First"), profile.ProfileID));
            Assert.True(importer.Execute(Row("Code=P1", "Title=Renamed"), profile.ProfileID));
            AssertSkips(profile, importer, Row("Code=P1", "Title=Skipped"), Row("Code=P2", "Title=Second"));

            TreeNode node = Assert.Single(DocumentHelper.GetDocuments(page).TypedResult);
            Assert.Equal("Renamed", node.GetValue("DocumentName"));
            // The alias path keeps the first DocumentName, "First", after the rename to "Renamed",
            // so an update changes the name without moving the page.
            Assert.Equal("/First", node.GetValue("NodeAliasPath"));
            // The new page's parent is the node found at "/" with a single-path query, which is
            // the site root.
            Assert.Equal(new TreeProvider(null).SelectNodes().Path("/", PathTypeEnum.Single).FirstObject.NodeID, node.GetValue("NodeParentID"));
        }


        [Fact]
        public void ProductRowsMatchedOnASkuColumnCreateThenUpdateTheSkuAndItsPage()
        {
            string product = DefineClass("product", "Colour");
            // SKU numbers are not scoped to the defined class, so a GUID keeps this SKU from
            // matching one made elsewhere.
            string number = Guid.NewGuid().ToString("N");
            ProfileInfo profile = Profile(product, "SKUNumber", "Number", "Name", "Colour");
            // Number is both the match column and mapped to SKUNumber. Name feeds the SKU, while
            // Colour feeds a field of the page class.
            Map(profile, "Number", "SKUNumber");
            Map(profile, "Name", "SKUName");
            Map(profile, "Colour", "Colour");
            Assert.Equal(ImportTypeEnum.SKUTREENODE, ImportHelper.GetImportType(profile.ProfileID));
            var importer = new SkuTreeNodeImporter();

            Assert.True(importer.Execute(Row("Number=" + number, "Name=Chair", "Colour=red"), profile.ProfileID));
            Assert.True(importer.Execute(Row("Number=" + number, "Name=Stool", "Colour=blue"), profile.ProfileID));
            AssertSkips(profile, importer, Row("Number=" + number, "Name=Bench", "Colour=grey"), Row("Number=new" + number, "Name=Desk", "Colour=black"));

            SKUInfo sku = Assert.Single(SKUInfoProvider.GetSKUs().WhereEquals("SKUNumber", number).TypedResult);
            // IsType confirms the stored document is loaded as a product page, which exposes
            // NodeSKUID and DocumentSKUName.
            TreeNode node = Assert.IsType<SKUTreeNode>(Assert.Single(DocumentHelper.GetDocuments(product).TypedResult));
            Assert.Equal("Stool", sku.SKUName);
            // The page links to the same SKU the row updated and carries a copy of its name, so
            // one row updates both the SKU and its page.
            Assert.Equal(sku.SKUID, node.NodeSKUID);
            Assert.Equal("Stool", node.DocumentSKUName);
            Assert.Equal("blue", node.GetValue("Colour"));
        }


        [Fact]
        public void ProductRowsMatchedOnAPageFieldUpdateTheSameSkuAndPage()
        {
            string product = DefineClass("product", "Code");
            string code = Guid.NewGuid().ToString("N");
            // Here the match field is the page's own Code rather than an SKU column, and no
            // import-type check is made.
            ProfileInfo profile = Profile(product, "Code", "Code", "Name");
            Map(profile, "Code", "Code");
            Map(profile, "Name", "SKUName");
            var importer = new SkuTreeNodeImporter();

            Assert.True(importer.Execute(Row("Code=" + code, "Name=Lamp"), profile.ProfileID));
            Assert.True(importer.Execute(Row("Code=" + code, "Name=Light"), profile.ProfileID));

            TreeNode node = Assert.Single(DocumentHelper.GetDocuments(product).TypedResult);
            // The SKU is reached through the page's NodeSKUID, so the second row updated the SKU
            // attached to the matched page instead of creating another.
            Assert.Equal("Light", SKUInfoProvider.GetSKUInfo(node.NodeSKUID).SKUName);
            Assert.Equal("Light", node.DocumentSKUName);
        }


        [Fact]
        public void CustomTableRowsCreateThenUpdateItems()
        {
            string table = DefineClass("table", "Code", "Name");
            ProfileInfo profile = Profile(table, "Code", "Code", "Name");
            Map(profile, "Name", "Name");
            Assert.Equal(ImportTypeEnum.CUSTOMTABLE, ImportHelper.GetImportType(profile.ProfileID));
            var importer = new CustomTableImporter();

            // The first value holds an HTML entity, but only the overwritten value "Tom" is
            // checked.
            Assert.True(importer.Execute(Row("Code=T1", "Name=Tom &amp; Jerry"), profile.ProfileID));
            Assert.True(importer.Execute(Row("Code=T1", "Name=Tom"), profile.ProfileID));
            AssertSkips(profile, importer, Row("Code=T1", "Name=Skipped"), Row("Code=T2", "Name=New"));

            Assert.Equal("Tom", Assert.Single(CustomTableItemProvider.GetItems(table).TypedResult).GetValue("Name"));
        }


        [Fact]
        public void FormRowsCreateThenUpdateRecords()
        {
            string form = DefineClass("form", "Email", "Answer");
            ProfileInfo profile = Profile(form, "Email", "Email", "Answer");
            Map(profile, "Answer", "Answer");
            Assert.Equal(ImportTypeEnum.BIZFORM, ImportHelper.GetImportType(profile.ProfileID));
            var importer = new BizFormImporter();

            Assert.True(importer.Execute(Row("Email=a@example.org", "Answer=yes"), profile.ProfileID));
            Assert.True(importer.Execute(Row("Email=a@example.org", "Answer=no"), profile.ProfileID));
            AssertSkips(profile, importer, Row("Email=a@example.org", "Answer=maybe"), Row("Email=b@example.org", "Answer=yes"));

            Assert.Equal("no", Assert.Single(BizFormItemProvider.GetItems(form).TypedResult).GetValue("Answer"));
        }


        [Fact]
        public void MappingsTakeCellsStaticValuesAndMacrosAndWriteOnlyAssignments()
        {
            // Untouched receives both a cell and a static mapping, each with isAssignment false,
            // to show that such mappings never write.
            string table = DefineClass("table", "Code", "Name", "Kind", "Label", "Untouched");
            ProfileInfo profile = Profile(table, "Code", "Code", "Name");
            Map(profile, "Name", "Name");
            Map(profile, "Name", "Untouched", isAssignment: false);
            Map(profile, null, "Kind", "static", "fixed");
            Map(profile, null, "Untouched", "static", "no", isAssignment: false);
            // Worked example: DataValue resolves to the mapped cell "Ann" and CurrentObject.Code
            // to the item's Code "M1", giving "Ann/M1". This shows the match column is already on
            // the object when the macro runs.
            Map(profile, "Name", "Label", "macro", "{% DataValue %}/{% CurrentObject.Code %}");

            Assert.True(new CustomTableImporter().Execute(Row("Code=M1", "Name=Ann"), profile.ProfileID));

            CustomTableItem item = CustomTableItemProvider.GetItems(table).FirstObject;
            // Select calls GetValue for each field in order, so the four results line up with
            // Name, Kind, Label and Untouched.
            Assert.Equal(new object[] { "Ann", "fixed", "Ann/M1", null }, new[] { "Name", "Kind", "Label", "Untouched" }.Select(item.GetValue));
        }


        [Fact]
        public void MappingsFlaggedAsIdentifiersNarrowTheMatch()
        {
            // The ":integer" suffix gives Amount an integer type, which is why the amounts compare
            // as ints.
            string form = DefineClass("form", "Code", "Region", "Amount:integer");
            ProfileInfo profile = Profile(form, "Code", "Code", "Region", "Amount");
            // Trace: (A, north, 1) creates item 1. (A, south, 2) differs in the identifier Region,
            // so it creates item 2. (A, north, 3) matches item 1 and sets its Amount to 3, so the
            // ItemID order gives 3, 2.
            Map(profile, "Region", "Region", isIdentifier: true);
            Map(profile, "Amount", "Amount");
            var importer = new BizFormImporter();

            importer.Execute(Row("Code=A", "Region=north", "Amount=1"), profile.ProfileID);
            importer.Execute(Row("Code=A", "Region=south", "Amount=2"), profile.ProfileID);
            importer.Execute(Row("Code=A", "Region=north", "Amount=3"), profile.ProfileID);

            var amounts = BizFormItemProvider.GetItems(form).OrderBy("ItemID").TypedResult.Select(i => i.GetValue("Amount"));
            Assert.Equal(new object[] { 3, 2 }, amounts);
        }


        [Fact]
        public void MappingsWithoutTheirProfileColumnAreKeptWhenStaticAndDroppedWhenCellData()
        {
            ProfileInfo profile = Profile("cms.user", "UserName", "Login", "Mail");
            // The static mapping is kept so its ID can be compared with the generated header.
            MappedColumnInfo fixedValue = Map(profile, null, "FirstName", "static", "Ann");
            Map(profile, "Mail", "Email");
            // This import on a second profile runs before the log count is taken, so anything it
            // logs is left out of the comparison.
            Assert.True(new DataClassImporter().Execute(Row("Login=" + Guid.NewGuid().ToString("N")), Profile("cms.user", "UserName", "Login").ProfileID));
            int logged = Logged("GetColumnMappings");

            // Deleting the Mail profile column orphans the cell mapping to Email while the static
            // mapping stays.
            ProfileColumnInfoProvider.DeleteProfileColumnInfo(ProfileColumnInfoProvider.GetProfileColumns().WhereEquals("ProfileColumnProfileID", profile.ProfileID).WhereEquals("ProfileColumnName", "Mail").FirstObject);

            var mapping = Assert.Single(BaseImporter.GetColumnMappings(profile.ProfileID));
            // An orphaned static mapping gets a header made of "N/A-" and its own ID. For example,
            // mapping 42 gives "N/A-42".
            Assert.Equal("N/A-" + fixedValue.MappedColumnID, mapping.ColumnHeader);
            // The single call adds exactly one GetColumnMappings entry, for the dropped cell
            // mapping.
            Assert.Equal(logged + 1, Logged("GetColumnMappings"));
        }


        [Fact]
        public void AFieldThatFailsIsLoggedAndTheRowStillSaves()
        {
            string table = DefineClass("table", "Code", "Name", "Amount:integer");
            ProfileInfo tableProfile = Profile(table, "Code", "Code", "Name", "Amount");
            Map(tableProfile, "Name", "Name");
            Map(tableProfile, "Amount", "Amount");
            // Missing is not a field of the class, so this static value fails to set, as does
            // "many" in the integer Amount.
            Map(tableProfile, null, "Missing", "static", "x");
            int failed = Logged("SETVALUE") + Logged("SETMACROVALUE");

            Assert.True(new CustomTableImporter().Execute(Row("Code=F1", "Name=Ann", "Amount=many"), tableProfile.ProfileID));

            // The two event codes are summed, so the test does not pin which code each failure
            // uses, only that there are two.
            Assert.Equal(failed + 2, Logged("SETVALUE") + Logged("SETMACROVALUE"));
            Assert.Equal("Ann", CustomTableItemProvider.GetItems(table).FirstObject.GetValue("Name"));

            // A cell mapping whose header the row lacks, and a failing macro with no column at all.
            var profiles = new Dictionary<IBaseImporter, ProfileInfo>
            {
                { new DataClassImporter(), Profile("cms.user", "UserName", "Code", "Note") },
                { new TreeNodeImporter(), Profile(DefineClass("page", "Code"), "Code", "Code", "Note") },
                { new SkuTreeNodeImporter(), Profile(DefineClass("product", "Code"), "Code", "Code", "Note") },
                { new CustomTableImporter(), Profile(DefineClass("table", "Code"), "Code", "Code", "Note") },
                { new BizFormImporter(), Profile(DefineClass("form", "Code"), "Code", "Code", "Note") },
            };
            // Each profile has a Note column that the rows below never supply, and each gets a
            // macro aimed at a field no class has. That makes two failures per importer and ten
            // over all five.
            failed = Logged("SETVALUE") + Logged("SETMACROVALUE");
            foreach (var pair in profiles)
            {
                Map(pair.Value, "Note", "Missing");
                Map(pair.Value, null, "Missing", "macro", "{% \"x\" %}");
                // Each row still saves and Execute returns true despite both failures.
                Assert.True(pair.Key.Execute(Row("Code=" + Guid.NewGuid().ToString("N")), pair.Value.ProfileID));
            }
            Assert.Equal(failed + 10, Logged("SETVALUE") + Logged("SETMACROVALUE"));
        }


        [Fact]
        public void ARowThatFailsToSaveIsLoggedAndCountsAsAnError()
        {
            string page = DefineClass("page", "Code");
            ProfileInfo profile = Profile(page, "Code", "Code");
            Map(profile, "Code", "Code");
            // No page exists at "/missing", so creating the page under this destination fails.
            profile.ProfileDestinationPath = "/missing";
            profile.Update();
            int failed = Logged("CREATEOBJ");

            // A failed save makes Execute return false and logs one CREATEOBJ entry, and no page
            // is left behind.
            Assert.False(new TreeNodeImporter().Execute(Row("Code=E1"), profile.ProfileID));

            Assert.Equal(failed + 1, Logged("CREATEOBJ"));
            Assert.Empty(DocumentHelper.GetDocuments(page).TypedResult);
        }


        [Fact]
        public void ThePostUpdateActionRunsOnTheSavedObject()
        {
            var saved = new List<object>();
            // The registered method appends its first argument to the list, which lets the test
            // see what the post-update action was given.
            MacroMethods.RegisterMethod(new MacroMethod("RecordSaved", a => { saved.Add(a[0]); return null; }));
            string table = DefineClass("table", "Code");
            ProfileInfo profile = Profile(table, "Code", "Code");
            Map(profile, null, "Code", "static", "S1", isAssignment: false);
            profile.ProfilePostUpdateAction = "{% RecordSaved(CurrentObject.ItemID) %}";
            profile.Update();

            new CustomTableImporter().Execute(Row("Code=S1"), profile.ProfileID);

            // The only recorded value equals the stored item's ItemID, so the action ran once,
            // after the save had assigned the ID.
            Assert.Equal(new object[] { CustomTableItemProvider.GetItems(table).FirstObject.GetValue("ItemID") }, saved);
        }


        [Fact]
        public void TheSpreadsheetHeadersMustMatchTheProfileColumnsInOrder()
        {
            int profileId = Profile("cms.user", "UserName", "Login", "Mail").ProfileID;

            // The headers fail when too few, when a name differs only in case ("mail") and when in
            // the wrong order. Only an exact, ordered match passes.
            Assert.False(ImportHelper.ValidateSpreadsheetFormat(new List<string> { "Login" }, profileId));
            Assert.False(ImportHelper.ValidateSpreadsheetFormat(new List<string> { "Login", "mail" }, profileId));
            Assert.False(ImportHelper.ValidateSpreadsheetFormat(new List<string> { "Mail", "Login" }, profileId));
            Assert.True(ImportHelper.ValidateSpreadsheetFormat(new List<string> { "Login", "Mail" }, profileId));
        }


        [Fact]
        public void AProfileOfAMissingClassHasNoImportType()
        {
            // No class "test.none" is defined, and GetImportType throws NullReferenceException for
            // its profile.
            Assert.Throws<NullReferenceException>(() => ImportHelper.GetImportType(Profile("test.none", "Code", "Code").ProfileID));
        }


        [Fact]
        public void UserDetailsUpdateTheMatchingUserOrCreateOne()
        {
            string mail = Guid.NewGuid().ToString("N") + "@example.org";
            // User ID 0 matches no user, so a new one is created, and its UserName is set to the
            // email.
            ImportHelper.UpdateUserDetails(0, "Ann", "Lee", mail);
            UserInfo user = UserInfoProvider.GetUsers().WhereEquals("Email", mail).FirstObject;
            Assert.Equal(mail, user.UserName);

            // Three overloads follow: by ID with names, by ID with a field dictionary, and by a
            // lookup column and value.
            ImportHelper.UpdateUserDetails(user.UserID, "Anne", "Lee", mail);
            ImportHelper.UpdateUserDetails(user.UserID, new Dictionary<string, object> { { "LastName", "Li" } });
            ImportHelper.UpdateUserDetails("Email", mail, new Dictionary<string, object> { { "FirstName", "Annie" } });

            user = Assert.Single(UserInfoProvider.GetUsers().WhereEquals("Email", mail).TypedResult);
            // "Annie Li" shows that all three calls reached the same user. Each call replaced only
            // the fields it passed, so LastName "Li" survived the FirstName-only call.
            Assert.Equal("Annie Li", user.FirstName + " " + user.LastName);
        }


        [Fact]
        public void DataClassDetailsUpdateTheMatchingRecordOrCreateOne()
        {
            string table = DefineClass("table", "Code", "Name");

            // The first call finds no Code D1 and creates the record. The second matches it and
            // changes only Name, and Single confirms there is no duplicate.
            ImportHelper.UpdateDataClassDetails(table, "Code", "D1", new Dictionary<string, object> { { "Code", "D1" }, { "Name", "first" } });
            ImportHelper.UpdateDataClassDetails(table, "Code", "D1", new Dictionary<string, object> { { "Name", "second" } });

            Assert.Equal("second", Assert.Single(CustomTableItemProvider.GetItems(table).TypedResult).GetValue("Name"));
        }
    }
}
