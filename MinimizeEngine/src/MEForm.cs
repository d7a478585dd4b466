using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MinimizeEngine.Entities;
using MinimizeEngine.Managers;


namespace MinimizeEngine
{
    /// <summary>
    /// The Form class that implements the scene graph viewer
    /// </summary>
    public partial class MEForm : Form
    {
        #region Fields
        /// <summary>
        /// Contains a master list of all the Nodes in the tree
        /// </summary>
        List<TreeNode> mMasterNodeList;
        /// <summary>
        /// Assigned during child enumeration and not read anywhere else in this form.
        /// </summary>
        private MEBaseEntity mEntity;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MEForm"/> class.
        /// </summary>
        public MEForm()
        {
            mMasterNodeList = new List<TreeNode>();   // Initialize our node list
            InitializeComponent();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Refreshes the given node.
        /// </summary>
        /// <param name="n">The tree node.</param>
        public void RefreshNode(TreeNode n)
        {
            n.Nodes.Clear();
            // Only direct children are added, so the tree grows one level each time a node is
            // selected or double-clicked.
            GetNodes(n);
        }


        /// <summary>
        /// Gets all the children Nodes of the given Node. Recursive method
        /// </summary>
        /// <param name="treeNode">The main tree node.</param>
        private void GetNodes(TreeNode treeNode)
        {
            // Find the relevant Entity
            MEBaseEntity entity = MESceneGraphManager.FindEntity(treeNode.Text);
            // FindEntity's result is used without a null check, so a node text that matches no
            // entity throws here.
            if (entity.HasGotChildren)
            {
                mSceneTree.BeginUpdate();
                foreach (MEBaseEntity childEntity in entity.Children)
                {
                    // Nodes are keyed by UniqueName, and every later lookup goes by node text, so
                    // renaming an entity breaks its tree node.
                    TreeNode t = new TreeNode(childEntity.UniqueName);
                    treeNode.Nodes.Add(t);
                    // Nodes are added to the master list on every refresh and never removed, so
                    // FindTreeNode can return a node that is no longer in the tree.
                    mMasterNodeList.Add(t);
                    mEntity = childEntity;
                }
                mSceneTree.EndUpdate();
            }
        }

        /// <summary>
        /// Checks if the given node has any children.
        /// </summary>
        /// <param name="node">A tree node.</param>
        /// <returns></returns>
        private bool CheckHasNodes(TreeNode node)
        {
            if (node.Nodes.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds the tree node by the given name.
        /// </summary>
        /// <param name="name">The name of the entity we are looking for.</param>
        /// <returns></returns>
        private TreeNode FindTreeNode(string name)
        {
            // Linear search that returns the first match in insertion order, or null when the name
            // is absent.
            foreach (TreeNode tn in mMasterNodeList)
            {
                if (name == tn.Text)
                {
                    return tn;
                }
            }

            return null;
        }

        /// <summary>
        /// Views the stats associated with the chosen entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public void ViewStats(MEBaseEntity entity)
        {
            txSceneNodeName.Text = entity.Name;
            txSceneNodePosition.Text = entity.Position.ToString();
            txBoundingSphereRadius.Text = entity.BoundingSphere.Radius.ToString();
            txBSC.Text = entity.BoundingSphere.Center.ToString();
            // The root has no parent, so "Null" is shown in that case.
            if (entity.Parent != null)
            {
                txSceneNodeParent.Text = entity.Parent.Name;
            }
            else
            {
                txSceneNodeParent.Text = "Null";
            }
        }
        #endregion

        #region Form Events
        private void MEForm_Load(object sender, EventArgs e)
        {
            // Start off by loading the Root Node
            TreeNode rootNode = new TreeNode(MESceneGraphManager.RootEntity.UniqueName);
            mSceneTree.Nodes.Add(rootNode);     
            GetNodes(rootNode);

            // Move the viewer to a spot beside the game window
            int x = MEEngineManager.Game.Window.ClientBounds.Location.X + MEEngineManager.Game.Window.ClientBounds.Width + 10;
            // Placed 10 pixels to the right of the game window's client area and 30 pixels above
            // it.
            int y = MEEngineManager.Game.Window.ClientBounds.Location.Y - 30;

            SetDesktopLocation(x, y);
        }

        private void mSceneTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            MEBaseEntity entity = MESceneGraphManager.FindEntity(mSceneTree.SelectedNode.Text);
            // Selecting a node rebuilds its children, so an expanded subtree below it collapses to
            // a single level.
            RefreshNode(mSceneTree.SelectedNode);
            ViewStats(entity);
        }

        private void MEForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unhook the SceneGraphViewer object from the game so that we can reopen it at a later point
            MinimizeEngine.Form = null;
            MinimizeEngine.SceneGraphViewerActive = false;
        }

        private void mSceneTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            mSceneTree.SelectedNode.Nodes.Clear();
            GetNodes(mSceneTree.SelectedNode);
        }
        #endregion
    }
}
