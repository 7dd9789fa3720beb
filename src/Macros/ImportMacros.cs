/*
 * Exposes three macro methods that list a data class's field names, list them for the class an
 * import profile maps to, and tell whether a class is a document type. Each public wrapper accepts
 * exactly one argument, converts it, and delegates to an _Internal method. Unknown classes or
 * profiles yield an empty list or false instead of an error. The methods are only callable from
 * macros after RegisterMethods has run.
 */
using CMS.Helpers;
using CMS.MacroEngine;
using CMS.DataEngine;
using System.Collections.Generic;
using System;

namespace BelreRia.Macros
{
    public class ImportMacros
    {
        #region "Methods"

        /// <summary>
        /// Registers each method under the name macros will call it by.
        /// </summary>
        public static void RegisterMethods()
        {
            MacroMethods.RegisterMethod(new MacroMethod("CustomGetClassFields", CustomGetClassFields));
            MacroMethods.RegisterMethod(new MacroMethod("CustomGetClassFieldsByProfile", CustomGetClassFieldsByProfile));
            MacroMethods.RegisterMethod(new MacroMethod("CustomClassIsDocumentType", CustomClassIsDocumentType));
        }

        public static object CustomGetClassFields(params object[] parameters)
        {
            // Any argument count other than one throws NotSupportedException.
            switch (parameters.Length)
            {
                case 1:
                    return CustomGetClassFields_Internal(ValidationHelper.GetString(parameters[0], ""));
            }
            throw new NotSupportedException();
        }

        public static object CustomGetClassFieldsByProfile(params object[] parameters)
        {
            switch (parameters.Length)
            {
                case 1:
                    // A non-numeric argument becomes 0 through GetInteger's default, which then
                    // goes through the same profile lookup.
                    return CustomGetClassFieldsByProfile_Internal(ValidationHelper.GetInteger(parameters[0], 0));
            }
            throw new NotSupportedException();
        }

        public static object CustomClassIsDocumentType(params object[] parameters)
        {
            switch (parameters.Length)
            {
                case 1:
                    return CustomClassIsDocumentType_Internal(ValidationHelper.GetString(parameters[0], ""));
            }
            throw new NotSupportedException();
        }

        public static List<string> CustomGetClassFields_Internal(string className)
        {
            List<string> fields = new List<string>();
            DataClassInfo import_class = DataClassInfoProvider.GetDataClassInfo(className);
            if (import_class != null)
            {
                // The class's own columns come first; duplicates are not removed from the combined
                // list.
                fields.AddRange(ClassStructureInfo.GetColumns(className));
                if (import_class.ClassIsDocumentType)
                {
                    // Product document types also get the SKU columns, placed before the document
                    // columns.
                    if (import_class.ClassIsProduct)
                        fields.AddRange(ClassStructureInfo.GetColumns("ecommerce.sku"));
                    // Every document type gets the cms.document columns; this step does not check
                    // ClassIsProduct.
                    fields.AddRange(ClassStructureInfo.GetColumns("cms.document"));
                }
            }
            return fields;
        }

        public static List<string> CustomGetClassFieldsByProfile_Internal(int profileId)
        {
            // An ID with no profile gives an empty list, as an unknown class does.
            ProfileInfo profile = ProfileInfoProvider.GetProfileInfo(profileId);
            if (profile == null) return new List<string>();
            return CustomGetClassFields_Internal(profile.ProfileClassToMap);
        }

        public static bool CustomClassIsDocumentType_Internal(string className)
        {
            DataClassInfo import_class = DataClassInfoProvider.GetDataClassInfo(className);
            // An unknown class name gives false, the same as a class that is not a document type.
            if (import_class != null) return import_class.ClassIsDocumentType;
            return false;
        }

        #endregion
    }
}
