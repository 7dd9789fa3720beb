// Part of the stand-in for the CMS host (stubs/): pages. A page type's table holds its pages, with
// the fields of cms.document and its own; the root page "/" is a cms.root page.
using System;
using System.Collections.Generic;

using CMS.DataEngine;
using CMS.Helpers;
using CMS.Membership;
using CMS.SiteProvider;

namespace CMS.DocumentEngine
{
    public class TreeNode : BaseInfo
    {
        internal TreeNode(ObjectTypeInfo typeInfo)
            : base(typeInfo)
        {
        }


        /// <summary>
        /// A new page of the page type; a SKUTreeNode for a product page type.
        /// </summary>
        public static TreeNode New(string className, TreeProvider tree)
        {
            return (TreeNode)DataStore.NewObject(className);
        }


        public int NodeID
        {
            get { return ValidationHelper.GetInteger(GetValue("NodeID"), 0); }
        }


        public int NodeSKUID
        {
            get { return ValidationHelper.GetInteger(GetValue("NodeSKUID"), 0); }
            set { SetValue("NodeSKUID", value); }
        }


        public string DocumentSKUName
        {
            get { return ValidationHelper.GetString(GetValue("DocumentSKUName"), string.Empty); }
            set { SetValue("DocumentSKUName", value); }
        }


        public string DocumentSKUDescription
        {
            get { return ValidationHelper.GetString(GetValue("DocumentSKUDescription"), string.Empty); }
            set { SetValue("DocumentSKUDescription", value); }
        }


        public string DocumentSKUShortDescription
        {
            get { return ValidationHelper.GetString(GetValue("DocumentSKUShortDescription"), string.Empty); }
            set { SetValue("DocumentSKUShortDescription", value); }
        }


        /// <summary>
        /// Inserts the page under the parent: NodeAliasPath is the parent's path, "/" and the
        /// DocumentName (the NodeID when it is empty).
        /// </summary>
        public void Insert(TreeNode parent, bool useDocumentHelper)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent", "A page needs a parent page.");
            }

            SetValue("NodeParentID", parent.NodeID);
            SetValue("NodeSiteID", parent.GetValue("NodeSiteID"));
            SetValue("NodeClassName", TypeInfo.ObjectClassName);
            Insert();
            string name = ValidationHelper.GetString(GetValue("DocumentName"), string.Empty);
            SetValue("NodeAliasPath", ValidationHelper.GetString(parent.GetValue("NodeAliasPath"), string.Empty).TrimEnd('/') + "/" + (name.Length > 0 ? name : NodeID.ToString()));
            Update();
        }
    }


    public class TreeProvider
    {
        public TreeProvider(UserInfo user)
        {
        }


        /// <summary>
        /// A query over every page.
        /// </summary>
        public DocumentQuery SelectNodes()
        {
            return new DocumentQuery(DataStore.PageClasses());
        }
    }


    public static class DocumentHelper
    {
        /// <summary>
        /// A query over the pages of one page type.
        /// </summary>
        public static DocumentQuery GetDocuments(string className)
        {
            return new DocumentQuery(new[] { className });
        }
    }


    public class DocumentQuery : ObjectQueryBase<DocumentQuery, TreeNode>
    {
        internal DocumentQuery(IEnumerable<string> classNames)
            : base(classNames)
        {
        }


        public DocumentQuery Path(string aliasPath, PathTypeEnum type)
        {
            return WhereEquals("NodeAliasPath", aliasPath);
        }


        public DocumentQuery OnCurrentSite()
        {
            return WhereEquals("NodeSiteID", SiteContext.CurrentSiteID);
        }


        /// <summary>
        /// The stand-in has one culture, so this changes nothing.
        /// </summary>
        public DocumentQuery CombineWithDefaultCulture()
        {
            return this;
        }
    }


    public enum PathTypeEnum
    {
        Single
    }
}
