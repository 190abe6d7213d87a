/*
 * Builds a tree of the application's permission definitions, so one user's permissions can be
 * shown and edited as checkable nodes. The tree is built once in the constructor from
 * ApplicationPermissions, with each definition's name chain becoming a path below a hidden "*"
 * root. SetUserPermissions first writes the previous user's checks back through FlushPermissions.
 * It then clears every node and marks the nodes named by the new user's stored permissions.
 * FlushPermissions walks the tree and turns each checked node into a permission path, replacing
 * the user's PermissionStore.
 */
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DRAVOLIA.Util;

namespace DRAVOLIA.ControlSystem.GUI.View.User
{
    /// <summary>
    ///     Interaction logic for PermissionsView.xaml
    /// </summary>
    public partial class PermissionsView
    {
        #region Constructor

        public PermissionsView()
        {
            ContainerService.SatisfyImportsOnce(this);
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        [Import]
        public PermissionsViewModel ViewModel
        {
            get => (PermissionsViewModel)DataContext;
            set => DataContext = value;
        }

        #endregion Properties

        #region Event handlers

        private void ButtonBase_OnClick(
            Object sender,
            RoutedEventArgs e)
        {
            ViewModel.FlushPermissions();
        }

        #endregion Event handlers
    }
    
    [Export]
    public class PermissionsViewModel : NotifyBase
    {
        /// <summary>
        /// A checked root node stands for the wildcard permission in FlushPermissions.
        /// </summary>
        public const String ROOT_NODE_LABEL = "*";

        #region Constructor

        [ImportingConstructor]
        public PermissionsViewModel(
            ApplicationPermissions applicationPermissions,
            IUserService userService)
        {
            this.applicationPermissions = applicationPermissions;
            this.userService = userService;

            BuildPermissionTree();
        }

        #endregion Constructor

        #region Properties

        public IList<ITree<PermissionTreeItem>> Permissions { get; private set; }

        public UserViewModel CurrentUser { get; private set; }

        protected PermissionStore UserPermStore => CurrentUser?.PermissionStore;

        #endregion Properties

        #region Methods

        protected void BuildPermissionTree()
        {
            IList<PermissionDefinition> perms = this.applicationPermissions.Permissions;

            permTree = new Tree<PermissionTreeItem>(new PermissionTreeItem { PermissionName = ROOT_NODE_LABEL });
            perms.ForEach(p => ProcessPermission(p, permTree));

            // Only the root's children are exposed, so the "*" root itself is not listed.
            Permissions = permTree.Children.ToList();
        }

        /// <summary>
        /// Walks the definition's name chain from the root, reusing a child with a matching name or
        /// creating an unchecked one. The definition is attached to the node at the end of the
        /// chain. For example, ["a","b"] then ["a","c"] gives one "a" node with children "b" and
        /// "c". An empty chain attaches the definition to the node passed in.
        /// </summary>
        protected void ProcessPermission(
            PermissionDefinition perm,
            Tree<PermissionTreeItem> tree)
        {
            foreach (String pName in perm.Permissions)
            {
                ITree<PermissionTreeItem> treeChild = tree.FindChild(c => c.PermissionName == pName);

                if (treeChild == null)
                {
                    PermissionTreeItem itemChild = new PermissionTreeItem { HasPermission = false, PermissionName = pName };
                    treeChild = tree.AddChild(itemChild);
                }

                // Moves one level down, so the next name is searched among this node's children.
                tree = (Tree<PermissionTreeItem>)treeChild;
            }

            tree.Value.Permission = perm;
        }

        public void ResetUserPermissions()
        {
            permTree.Visit(item => item.HasPermission = false);
        }

        public void SetUserPermissions(UserViewModel userViewModel)
        {
            // Flushing first saves the checks made for the previously shown user into that user's
            // store, before CurrentUser is replaced.
            FlushPermissions();

            this.CurrentUser = userViewModel;
            // Passing null only flushes and clears the current user; the node checks are left as
            // they were.
            if (CurrentUser == null) return;

            ResetUserPermissions();

            foreach (Core.Authorization.Permission permission in UserPermStore.Permissions)
            {
                ProcessPermission(permission);
            }

            // HasPermission raises no notification when set, so every node announces its changes
            // once all marks are applied.
            permTree.Visit(item => item.OnChanged());
        }

        protected void ProcessPermission(Core.Authorization.Permission permission)
        {
            // Every name in a stored permission's path should match a child at that level. A path
            // the application no longer defines fires the assert in debug builds and is skipped.
            ITree<PermissionTreeItem> tree = permTree;

            foreach (String chain in permission.Permissions)
            {
                tree = tree.Children.FirstOrDefault(c => c.Value.PermissionName == chain);
                System.Diagnostics.Debug.Assert(tree != null);
                if (tree == null) return;
            }

            tree.Value.HasPermission = true;
        }

        public void FlushPermissions()
        {
            // With no user shown there is nothing to write back, and the store is left untouched.
            if (CurrentUser == null) return;

            PermissionStore permissions = new PermissionStore();
            StackTreeVisitor<PermissionTreeItem> visitor = new StackTreeVisitor<PermissionTreeItem>();
            
            visitor.Visit(
                permTree,
                (item, items) =>
                {
                    // Unchecked nodes add nothing, but the visitor still goes on to their
                    // children.
                    if (item == null || !item.HasPermission) return;

                    if (item.PermissionName == ROOT_NODE_LABEL)
                    {
                        permissions.AddPermission(Core.Authorization.Permission.Wildcard);
                    }
                    else
                    {
                        // The path is built from the names of the ancestors passed with the item,
                        // with the first one (the root) skipped, plus the item's own name. A
                        // checked "b" under "a" gives the path ["a","b"].
                        String[] path =
                            items.Select(i => i.PermissionName).Skip(1).Concat(new[] { item.PermissionName }).ToArray();

                        permissions.AddPermission(new Core.Authorization.Permission(path));
                    }
                });

            // The whole store is replaced, so permissions no longer checked in the tree are
            // dropped.
            CurrentUser.PermissionStore = permissions;
        }

        #endregion Methods

        #region Members

        /// <summary>
        /// Replaced by BuildPermissionTree in the constructor; this initial empty tree is not used
        /// afterwards.
        /// </summary>
        protected Tree<PermissionTreeItem> permTree = new Tree<PermissionTreeItem>();

        protected readonly ApplicationPermissions applicationPermissions;

        protected readonly IUserService userService;

        #endregion Members
    }
    
    public class PermissionTreeItem : NotifyBase
    {
        #region Properties

        public PermissionDefinition Permission { get; set; }

        public String PermissionName { get; set; }

        public void OnChanged()
        {
            OnPropertiesChanged();
        }

        public Boolean HasPermission { get; set; } = false;

        public List<PermissionTreeItem> Items { get; } = new List<PermissionTreeItem>();

        #endregion Properties
    }
}
