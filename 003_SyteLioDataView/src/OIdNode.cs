using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyteLio.DataView
{
	/// <summary>
	/// A node of the FastServiceCatalogTree: the catalog entry's ObjectId, whether its children are
	/// loaded yet, and an optional mark shown after its text.
	/// </summary>
	public class OIdNode : TreeNode
	{
		private ObjectId oid_;
		private bool childrenInitialized_;
		private string unmarkedText_;

		/// <summary>
		/// Needed by TreeNode.Clone, which creates the copy of a subclass through this constructor.
		/// </summary>
		public OIdNode() : base()
		{
		}

		public OIdNode(string text, ObjectId oid, bool childrenInitialized) : base(text)
		{
			oid_ = oid;
			childrenInitialized_ = childrenInitialized;
		}

		public ObjectId oid
		{
			get { return oid_; }
			set { oid_ = value; }
		}

		public bool ChildrenInitialized
		{
			get { return childrenInitialized_; }
			set { childrenInitialized_ = value; }
		}

		/// <summary>
		/// Shows the mark after the node's text, in bold; a new mark replaces an earlier one.
		/// </summary>
		public void MarkNode(string mark)
		{
			if (unmarkedText_ == null)
				unmarkedText_ = Text;
			Text = unmarkedText_ + " (" + mark + ")";
			if (TreeView != null)
				NodeFont = new Font(TreeView.Font, FontStyle.Bold);
		}

		public void ClearMark()
		{
			if (unmarkedText_ == null)
				return;
			Text = unmarkedText_;
			unmarkedText_ = null;
			NodeFont = null;
		}

		public override object Clone()
		{
			OIdNode node = (OIdNode)base.Clone();
			node.oid_ = oid_;
			node.childrenInitialized_ = childrenInitialized_;
			node.unmarkedText_ = unmarkedText_;
			return node;
		}
	}
}
