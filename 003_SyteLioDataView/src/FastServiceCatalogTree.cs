/*
 * Shows a server's data partitions as a tree under a chosen root object id, built from service
 * listings and content descriptors fetched through the service catalog. IniTree must run first: it
 * resets every lookup table, creates the root node, and adds a node for each listed service
 * through AddNode and createPath, which fill in missing ancestors. In lazy mode, initChild fetches
 * a node's children when the node is expanded or searched; otherwise all descriptors below the
 * root are loaded up front. Nodes are keyed by their root relative to the tree root (see minRoot).
 * nodeHash_, contentDescMap_ and addedRoots_ must stay in step so that rename, removal and refresh
 * can find nodes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using SyteLio.ErrorReporting;
using SyteLio.ServerAccess;

namespace SyteLio.DataView
{
	public class FastServiceCatalogTree : System.Windows.Forms.UserControl
	{
		public delegate void ServiceTreeBeforeSelectEventHandler( object sender, TreeViewCancelEventArgs e);
		/// <summary>
		/// Raised from the inner TreeView's BeforeSelect with the same event args, so a handler can
		/// set Cancel to stop the selection.
		/// </summary>
		public event ServiceTreeBeforeSelectEventHandler ServiceTreeBeforeSelect; 
		protected virtual void OnServiceTreeBeforeSelect(TreeViewCancelEventArgs e)
		{
			if(null!=ServiceTreeBeforeSelect) 
				ServiceTreeBeforeSelect(this,e);
		}

		/// <summary>
		/// Full root strings of the nodes placed in the tree; initChild skips any descriptor whose
		/// root is already listed here.
		/// </summary>
		private ArrayList addedRoots_ = new ArrayList();
		/// <summary>
		/// Service extension names per full root string, filled on first query by the
		/// getServiceList methods.
		/// </summary>
		protected System.Collections.Hashtable serviceMap_ = new System.Collections.Hashtable();
		/// <summary>
		/// Nodes currently carrying a mark, each held once, so ClearMarkedNodes can undo every
		/// mark.
		/// </summary>
		protected System.Collections.ArrayList markedNodes = new System.Collections.ArrayList();
		/// <summary>
		/// Content descriptors keyed by root relative to root_ (see minRoot); they supply node
		/// names and decide which structure nodes are shown.
		/// </summary>
		protected System.Collections.Hashtable contentDescMap_ = new System.Collections.Hashtable();
		/// <summary>
		/// Tree nodes keyed by the same relative root; the tree root sits under the empty key,
		/// which createPath uses as its starting point.
		/// </summary>
		protected System.Collections.Hashtable nodeHash_ = new System.Collections.Hashtable();

		/// <summary>
		/// When set, only nodes whose root is a prefix of this path are added, so the tree shows
		/// just the chain leading down to it.
		/// </summary>
		private ObjectId showThisOidPath_ = null;
		/// <summary>
		/// Full root strings that AddNode and createPath refuse to add.
		/// </summary>
		protected ArrayList doNotShowTheseOids_ = null;
		protected ObjectId root_ = null;
		protected string[] serviceNames_ = null;
		/// <summary>
		/// True to fetch children on demand; IniTree turns it off if the server probe throws.
		/// </summary>
		protected bool lazy_ = true;
		protected bool oidInNames_ = false;
		protected bool addAuthor_ = false;
		protected bool addTranscriber_ = false;
		protected bool addUserAccount_ = false;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.TreeView treeView1;
		protected System.Windows.Forms.Label messageLabel;
	
		public FastServiceCatalogTree()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Copies state from another tree. nodeHash_ and markedNodes are pointed at this tree's
		/// copies of the source's nodes. The source must already have a root node.
		/// </summary>
		public void cloneTree(FastServiceCatalogTree sourceTree) {
			this.showThisOidPath_ = sourceTree.showThisOidPath_;
			// The collections are cloned shallowly, so both trees share the same descriptors and
			// oids, while node references are repointed afterwards by adoptCopies.
			if (sourceTree.addedRoots_!=null)
				this.addedRoots_ = (ArrayList)sourceTree.addedRoots_.Clone();
			if (sourceTree.serviceMap_!=null)
				this.serviceMap_ = (System.Collections.Hashtable)sourceTree.serviceMap_.Clone();
			if (sourceTree.doNotShowTheseOids_!=null) 
				this.doNotShowTheseOids_ = (ArrayList)sourceTree.doNotShowTheseOids_.Clone();
			if (sourceTree.markedNodes!=null)
				this.markedNodes = (ArrayList)sourceTree.markedNodes.Clone();
			if (sourceTree.contentDescMap_!=null)
				this.contentDescMap_ = (System.Collections.Hashtable)sourceTree.contentDescMap_.Clone();
			if (sourceTree.nodeHash_!=null)
				this.nodeHash_ = (System.Collections.Hashtable)sourceTree.nodeHash_.Clone();
			this.root_ = sourceTree.root_;
			if (sourceTree.serviceNames_!=null)
				this.serviceNames_ = (string[])sourceTree.serviceNames_.Clone();
			this.lazy_ = sourceTree.lazy_;
			this.oidInNames_ = sourceTree.oidInNames_;
			this.addAuthor_ = sourceTree.addAuthor_;
			this.addTranscriber_ = sourceTree.addTranscriber_;
			this.addUserAccount_ = sourceTree.addUserAccount_;

			// Only the first top-level node is copied, together with its subtree, and the lookup
			// tables are then repointed at the copies.
			this.treeView1.Nodes.Add((TreeNode)sourceTree.treeView1.Nodes[0].Clone());
			adoptCopies(sourceTree.treeView1.Nodes[0], this.treeView1.Nodes[0]);
			
			// Resets the message label to its designer look and hides it.
			this.messageLabel.BackColor = System.Drawing.Color.Gray;
			this.messageLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.messageLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.messageLabel.Location = new System.Drawing.Point(0, 0);
			this.messageLabel.Text = "Connecting to server ...";
			this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.messageLabel.Visible = false;	
		}
		
		/// <summary>
		/// Puts each copy in place of its source node in nodeHash_ and markedNodes. Clone copies
		/// the children in order, so both trees are walked side by side.
		/// </summary>
		private void adoptCopies(TreeNode source, TreeNode copy) {
			// The cloned Hashtable still holds the source tree's nodes, so the entry under the
			// copy's key is replaced only when it points at the matching source node.
			string key = minRoot(((OIdNode)copy).oid.root);
			if (this.nodeHash_[key] == source)
				this.nodeHash_[key] = copy;
			int marked = this.markedNodes.IndexOf(source);
			if (marked >= 0)
				this.markedNodes[marked] = copy;
			for (int i = 0; i < source.Nodes.Count; i++)
				adoptCopies(source.Nodes[i], copy.Nodes[i]);
		}

		private string minRoot(string oidRoot) {
			if (oidRoot==this.root_.root)
				return "";
			else
				return oidRoot.Replace(root_.root+".", "");
		}

		/// <summary>
		/// Selects a node in the tree
		/// I don't want to just view the tree Node that is available, because as it
		/// stands, I have not yet created any children for the parentIn the tree.
		/// </summary>
		/// <param name="oid"></param>
		public void SelectNode(ObjectId oid)
        {
			// Searches from the top with findNode, which in lazy mode loads children along the
			// way; if nothing matches, the selection stays as it was and only a silent message is
			// reported.
			OIdNode rootNode = (OIdNode)this.treeView1.Nodes[0];
			OIdNode node =findNode(rootNode,oid.root);
			if (node!=null) 
				this.treeView1.SelectedNode = node;
			else 
				ErrorUtil.ReportSilentMsg("FASTSERVICETREE SELECT WARNING: Could not find node for '"+ObjectIdTools.toString(oid));
		}

		public void ClearMarkedNodes() {
			foreach(OIdNode node in this.markedNodes) {
				node.ClearMark();
			}
			this.markedNodes.Clear();
		}

		/// <summary>
		/// oids and marks are parallel arrays: marks[i] goes on the node for oids[i], and ids that
		/// are not found are reported silently and skipped.
		/// </summary>
		public void MarkNodes(ObjectId[] oids, string[] marks) {
			OIdNode rootNode = (OIdNode)this.treeView1.Nodes[0];
			for (int i=0; i<oids.Length; i++){
				OIdNode node =findNode(rootNode,oids[i].root);
				if (node!=null) {
					node.MarkNode(marks[i]);
					// Kept free of duplicates so a node marked again in a later call is cleared
					// only once.
					if (!this.markedNodes.Contains(node))
						this.markedNodes.Add(node);
				}
				else 
					ErrorUtil.ReportSilentMsg("FASTSERVICETREE MARK WARNING: Could not find node for '"+ObjectIdTools.toString(oids[i]));				
			}
		}
		
			/// <summary>
			/// Find a particular node in the tree object.
			/// </summary>
			/// <param name="node"></param>
			/// <param name="root"></param>
			/// <returns></returns>
			private OIdNode findNode(OIdNode node, string root){
				// Depth-first search on the exact root string.
				if(node.oid.root == root) {
					return node; 
				} else if(this.lazy_ && !node.ChildrenInitialized) {
					initChild(node, true, false);
					node.ChildrenInitialized = true;
				}
				
				if(node.Nodes != null && node.Nodes.Count > 0){
					foreach(OIdNode tn in node.Nodes){
						OIdNode found = findNode(tn, root);
						if(found !=null){
							return found;
						}
					}
				}
				return null;
			}
		
		public void IniTree(string rootDisplayName, ObjectId root, string[] serviceFilter, bool lazy, bool oidInName) {
			this.IniTree(rootDisplayName, root, null, null, serviceFilter, lazy, oidInName, false, false, false);
		}
		
		public void IniTree(string rootDisplayName, ObjectId root, string[] serviceFilter, bool lazy, bool oidInName, bool addAuthor, bool addTranscriber, bool addUserAccount) {
			this.IniTree(rootDisplayName, root, null, null, serviceFilter, lazy, oidInName, addAuthor, addTranscriber, addUserAccount);
		}
		
		public void IniTree(string rootDisplayName, ObjectId root, ObjectId showThisOidPath, string[] serviceFilter, bool lazy, bool oidInName) {
			this.IniTree(rootDisplayName, root, showThisOidPath, null, serviceFilter, lazy, oidInName, false, false, false);
		}
		/// <summary>
		/// State is set and the tables are cleared before the server is queried, because AddNode,
		/// createPath and initChild read these fields while building.
		/// </summary>
		public void IniTree(string rootDisplayName, ObjectId root, ObjectId showThisOidPath, ArrayList doNotShowTheseOids, string[] serviceFilters, bool lazy, bool oidInName, bool addAuthor, bool addTranscriber, bool addUserAccount)
		{
			root_ = root;
			this.oidInNames_ = oidInName;
			this.doNotShowTheseOids_ = doNotShowTheseOids;
			this.addAuthor_ = addAuthor;
			this.addTranscriber_ = addTranscriber;
			this.addUserAccount_ = addUserAccount;
			this.serviceNames_ = serviceFilters;
			this.lazy_ = lazy;
			this.showThisOidPath_ = showThisOidPath;

			this.treeView1.Nodes.Clear();
			this.serviceMap_.Clear();
			this.addedRoots_.Clear();
			this.markedNodes.Clear();
			this.contentDescMap_.Clear();
			this.nodeHash_.Clear();

			ServiceCatalogServiceCache catalog = ServerAccessConfigDialog.getSingleton().getServerAccess().getServiceCatalog();

			// check to see if the connected server allows for lazy evaluation of tree nodes
			// simply, check to see if server version < 2.18
			try {
				catalog.getDataPartitionContentAt(root); // don't need the content here, just want an exception
			} catch (Exception ex) {
				ErrorUtil.ReportSilentMsg("seems like CDS code version is < 2.18 !! : " + ex.Message);
				lazy_ = false;
			}
						
			OIdNode rootNode = new OIdNode(rootDisplayName, root_, !this.lazy_);
			this.addedRoots_.Add(root_.root);
			rootNode.ImageIndex = 5;
			this.treeView1.Nodes.Add(rootNode);
			// The root is registered under the empty key that minRoot gives it, which createPath
			// uses as the parent of top-level paths.
			this.nodeHash_.Add(this.minRoot(root_.root), rootNode);
			ArrayList svcOids = new ArrayList();
			// Lazy mode always uses the multi-service call with the filter array; eager mode picks
			// the call by filter count and passes null when there is no filter.
			if (lazy_) {
				ObjectId[] svcOidsAtRoot = catalog.listMultipleServicesBelow(this.serviceNames_, this.root_);
				if (svcOidsAtRoot!=null) 
					svcOids.AddRange(svcOidsAtRoot);
			} else {
				if (this.serviceNames_==null) 
				    svcOids.AddRange(catalog.listServicesBelow(null, this.root_));
				else if (this.serviceNames_.Length == 1)
				    svcOids.AddRange(catalog.listServicesBelow(this.serviceNames_[0], this.root_));
				else 
				    svcOids.AddRange(catalog.listMultipleServicesBelow(this.serviceNames_, this.root_));
			}
			if (!lazy_) {
				// Eager mode loads every descriptor below the root at once; Author,
				// Transcriptionist and UserAccount descriptors also become nodes when their flags
				// are set, while the rest only supply names and types for nodes created from
				// service oids.
				ContentDescriptor[] contentDesc = catalog.getDataPartitionContentBelow(this.root_);
				foreach (ContentDescriptor desc in contentDesc) {
					// A descriptor whose relative key is already present is skipped, so a repeated
					// relative root keeps its first descriptor.
					if (!this.contentDescMap_.Contains(minRoot(desc.objectId.root))) 
						if (addAuthor && desc.objectId.extension.EndsWith("Author")) {
							svcOids.Add(desc.objectId);
							this.contentDescMap_.Add(minRoot(desc.objectId.root), desc);
						} else if (addTranscriber && desc.objectId.extension.EndsWith("Transcriptionist")) {
							svcOids.Add(desc.objectId);
							this.contentDescMap_.Add(minRoot(desc.objectId.root), desc);
						} else if (addUserAccount && desc.objectId.extension.EndsWith("UserAccount")) {
							svcOids.Add(desc.objectId);
							this.contentDescMap_.Add(minRoot(desc.objectId.root), desc);
						} else { 
							this.contentDescMap_.Add(minRoot(desc.objectId.root), desc);
						}
				}
			}
			if (svcOids != null) {
				// Each oid goes through AddNode's filters and then createPath, which adds any
				// missing ancestors.
				foreach(ObjectId oid in svcOids){
					string root2 = oid.root;
					this.AddNode(oid, null);
				}
			} else {
				ErrorUtil.ReportSilentMsg("FASTSERVICETREE WARNING: list service below returned null !!");
			}
			// With several service filters, the root's children and grandchildren are fetched at
			// once instead of waiting for an expand.
			if (this.lazy_ && this.serviceNames_.Length > 1)
				this.initChild(rootNode, true, false);

			// Runs last so the nodes on the path already exist; in lazy mode SelectNode can still
			// load any that are missing.
			if (showThisOidPath_!=null)
				this.SelectNode(showThisOidPath);
		}
		
		/// <summary>
		/// Looks up by relative key, so any oid with the same root matches regardless of its
		/// extension.
		/// </summary>
		public ContentDescriptor getContentDescriptor(ObjectId oid) {
			if (this.contentDescMap_.Contains(minRoot(oid.root))) 
				return (ContentDescriptor)this.contentDescMap_[minRoot(oid.root)];
			else
				return null;			
		}
		
		/// <summary>
		/// With a descriptor under the relative key, the name is 'key [description]' when
		/// oidInNames_ is set and otherwise 'description [externalId]', e.g. 'North [17]'; a
		/// missing field shows '?', and with no descriptor the key itself is the name.
		/// </summary>
		private string getName(string root, ObjectId fullOid) {
			string name = "";

			if (this.contentDescMap_.Contains(root)) {
				ContentDescriptor desc = (ContentDescriptor)this.contentDescMap_[root];
				string externalId = "?";
				string description = "?";
                                if (desc.externalId != null)
                                        externalId = desc.externalId;
				if (desc.description != null)
					description = desc.description;
				if (this.oidInNames_)
					name = root +" ["+description+"]";
				else
					name = description + " [" + externalId + "]" ;
			} else {
				name = root;
			}
			return name;
		}
		
		/// <summary>
		/// oids and names are parallel arrays; unknown oids are reported silently and skipped.
		/// </summary>
		public void renameNodes(ObjectId[] oids, string[] names){
			for (int i=0;i<oids.Length;i++){
				string root = this.minRoot(oids[i].root);
				OIdNode nodeToRename = (OIdNode)this.nodeHash_[root];
				if (nodeToRename==null) {
					ErrorUtil.ReportSilentMsg("Could not find node "+ObjectIdTools.toString(oids[i]));
					continue;
				} else {
					nodeToRename.Text = names[i];
					OIdNode parent = (OIdNode)nodeToRename.Parent;
					// Removing and re-adding makes the sorted TreeView place the node by its new
					// text; this requires the node to have a parent.
					parent.Nodes.Remove(nodeToRename);
					parent.Nodes.Add(nodeToRename);
				}
			}
		}
		
		/// <summary>
		/// Detaches each found node, with its subtree, from the TreeView; unknown oids are reported
		/// silently.
		/// </summary>
		public void removeNodes(ObjectId[] oids) {
			for (int i=0;i<oids.Length;i++){
				string root = this.minRoot(oids[i].root);
				OIdNode nodeToRename = (OIdNode)this.nodeHash_[root];
				if (nodeToRename==null) {
					ErrorUtil.ReportSilentMsg("Could not find node "+ObjectIdTools.toString(oids[i]));
					continue;
				} else {
					nodeToRename.Remove();
				}
			}			
		}
		
		public void addNodes(ObjectId[] oids, string[] names) {
			for (int i=0;i<oids.Length;i++){
				this.AddNode(oids[i], names[i]);
			}
		}
		
		public void AddNode(ObjectId oid, string name){
			if (this.doNotShowTheseOids_ != null)
				if (this.doNotShowTheseOids_.Contains(oid.root))
					return;

			if (showThisOidPath_!=null && !showThisOidPath_.root.StartsWith(oid.root))
				return;

			this.createPath(oid, name);
		}
		
		/// <summary>
		/// Walks the relative key segment by segment: '7.3' looks up '7' and then '7.3' in
		/// nodeHash_, starting from the root under the empty key, and creates each missing node
		/// below the last one found. Returns the deepest node, or null for a null oid or an
		/// excluded ancestor.
		/// </summary>
		private OIdNode createPath(ObjectId oid, string name) {
			if (oid == null) {
				ErrorUtil.ReportSilentMsg("Can't create path for 0 objectID");
				return null;
			}
			string root = minRoot(oid.root);
			string[] split = root.Split('.');
			string currentNode = "";
			OIdNode node = (OIdNode)this.nodeHash_[currentNode];
			string givenName = name;
			for (int i = 0; i<split.Length; i++) 
			{
				currentNode = currentNode + split[i];
				// The caller's name applies only to the last segment; ancestors are named from
				// their descriptors or from their own segment.
				name = (i == split.Length -1) ? givenName : null;
				if (this.nodeHash_.Contains(currentNode)) {
					node = (OIdNode)this.nodeHash_[currentNode];
				} else {
					ContentDescriptor desc = (ContentDescriptor)this.contentDescMap_[currentNode];
					// Full root of this ancestor, used for the exclusion check and for placeholder
					// oids.
					string oidString = this.root_.root+"."+currentNode;
					if (this.doNotShowTheseOids_ != null)
						if (this.doNotShowTheseOids_.Contains(oidString))
							return null;

					// Without a descriptor the node is a placeholder with an empty extension,
					// named by its segment; the target node instead receives the passed oid.
					if(desc == null) {
						if (i == split.Length -1) {
							if (name == null)
								name = split[i].ToString();
						} else
							name = split[i].ToString();
						OIdNode newNode = new OIdNode(name, ObjectIdTools.construct(oidString, ""), !this.lazy_);
						if (i == split.Length -1 )
							newNode.oid = oid;
						this.nodeHash_.Add(currentNode, newNode);
						node.Nodes.Add(newNode);
						node = newNode;
						this.addedRoots_.Add(node.oid.root);
					} else {
						// With a descriptor the name comes from getName, except for a named
						// target; the target still ends up holding the passed oid rather than the
						// descriptor's.
						if (name == null || i != (split.Length -1)) {
							name = getName(this.minRoot(desc.objectId.root), desc.objectId);
						}
						OIdNode newNode = new OIdNode(name, desc.objectId, !this.lazy_);
						this.nodeHash_.Add(currentNode, newNode);
						node.Nodes.Add(newNode);
						this.addedRoots_.Add(newNode.oid.root);
						if (i == split.Length - 1)
							newNode.oid = oid;
						node = newNode;
					}
					// set node specific node image
					if (node.oid.extension.IndexOf("MtsoCustomer") >= 0) {
						node.ImageIndex = 6;
					} else if (node.oid.extension.IndexOf("Facility") >= 0) {
						node.ImageIndex = 1;
					} else if (node.oid.extension.IndexOf("Department") >= 0) {
						node.ImageIndex = 4;
					} else if (node.oid.extension.IndexOf("Author") >= 0) {
						node.ImageIndex = 2;
					} else if (node.oid.extension.IndexOf("Transcriptionist") >= 0) {
						node.ImageIndex = 3;
					}

				}
				// Adds the separator so the next segment extends the key, e.g. '7' becomes '7.'
				// and then '7.3'.
				if (currentNode.Length > 0)
					currentNode = currentNode + ".";
			}
			return node;
		}
		
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FastServiceCatalogTree));
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.messageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.HideSelection = false;
			this.treeView1.ImageIndex = 1;
			this.treeView1.ImageList = this.imageList1;
			this.treeView1.Location = new System.Drawing.Point(0, 28);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(214, 262);
			this.treeView1.Sorted = true;
			this.treeView1.TabIndex = 0;
			this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
			this.treeView1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeSelect);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// messageLabel
			// 
			this.messageLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.messageLabel.Image = ((System.Drawing.Image)(resources.GetObject("messageLabel.Image")));
			this.messageLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.messageLabel.Location = new System.Drawing.Point(0, 0);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new System.Drawing.Size(214, 28);
			this.messageLabel.TabIndex = 1;
			this.messageLabel.Text = "Connecting to server ...";
			this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.messageLabel.Visible = false;
			// 
			// FastServiceCatalogTree
			// 
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.messageLabel);
			this.Name = "FastServiceCatalogTree";
			this.Size = new System.Drawing.Size(214, 290);
			this.ResumeLayout(false);

		}
		#endregion
		
		public OIdNode GetSelectedNode() {
			return (OIdNode)this.treeView1.SelectedNode;
		}
		
		/// <summary>
		/// Asks the server once per node root for the services at the selected node and caches the
		/// distinct extension names in serviceMap_. No selection gives a fresh empty list that is
		/// not cached, and a null reply caches an empty list.
		/// </summary>
		public ArrayList getServiceListForSelectedNode() {
			OIdNode node = (OIdNode)GetSelectedNode();
			if ( node == null )
				return new ArrayList();
			if (!this.serviceMap_.Contains(node.oid.root)){
				ServiceCatalogServiceCache catalog = ServerAccessConfigDialog.getSingleton().getServerAccess().getServiceCatalog();
				ObjectId[] svcOids = catalog.listServicesAt(null, node.oid);
				ArrayList services = new ArrayList();
				this.serviceMap_.Add(node.oid.root, services);
				if (svcOids != null) {
					foreach (ObjectId oid in svcOids) {
						if (!services.Contains(oid.extension))
							services.Add(oid.extension);
					}
				}
			}
			return (ArrayList)this.serviceMap_[node.oid.root];
		}

		/// <summary>
		/// Works like the selected-node version but for the selected node's parent; the top node
		/// has no parent and yields an empty list.
		/// </summary>
		public ArrayList getServiceListForParentNode() {
			OIdNode node = (OIdNode)GetSelectedNode().Parent;
			if ( node == null )
				return new ArrayList();
			if (!this.serviceMap_.Contains(node.oid.root)){
				ServiceCatalogServiceCache catalog = ServerAccessConfigDialog.getSingleton().getServerAccess().getServiceCatalog();
				ObjectId[] svcOids = catalog.listServicesAt(null, node.oid);
				ArrayList services = new ArrayList();
				this.serviceMap_.Add(node.oid.root, services);
				if (svcOids != null) {
					foreach (ObjectId oid in svcOids) {
						if (!services.Contains(oid.extension))
							services.Add(oid.extension);
					}
				}
			}
			return (ArrayList)this.serviceMap_[node.oid.root];
		}
		
		public bool selectedHasService(string serviceName) {
			return getServiceListForSelectedNode().Contains(serviceName);
		}

		public bool parentHasService(string serviceName) {
			return getServiceListForParentNode().Contains(serviceName);
		}
		
		/// <summary>
		/// Suffix match on the selected node's extension; any exception, such as having no
		/// selection, counts as false.
		/// </summary>
		public bool selectedIsType(string serviceName) {
			try {
				return GetSelectedNode().oid.extension.EndsWith(serviceName);
			} catch(Exception) {
				return false;
			}
		}
		
		/// <summary>
		/// Queries the server on every call without caching; any error counts as having no
		/// children.
		/// </summary>
		public bool selectedHasChildren() {
			try {
				ServiceCatalogServiceCache catalog = ServerAccessConfigDialog.getSingleton().getServerAccess().getServiceCatalog();
				return (catalog.getDataPartitionContentAt(GetSelectedNode().oid).Length > 0);
			} catch (Exception) {
				return false;
			}
		}
		
		#region event handling
		/// <summary>
		/// Shows the connecting label and pumps pending messages with Application.DoEvents so the
		/// label paints before the blocking server calls; a node loads its children only on its
		/// first expand.
		/// </summary>
		private void treeView1_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (!this.lazy_)
				return;
			this.messageLabel.Visible = true;
			this.messageLabel.Refresh();
			this.Refresh();
			this.Validate();
			Application.DoEvents();
			OIdNode node = (OIdNode)e.Node;
			if (!node.ChildrenInitialized) {
				initChild(node, true, false);
				node.ChildrenInitialized = true;
			}

			this.messageLabel.Visible = false;
		}
		
		/// <summary>
		/// Removes the descendants, but not the node itself, from the lookup tables so initChild
		/// treats them as new; author subtrees are left alone, matching initChild's skip.
		/// </summary>
		private void removeNodeFromCachesRecursive(OIdNode oidNode) {
			// also don't do it for the author services, since's it's just one extra method call
			if (oidNode.oid.extension != null && oidNode.oid.extension.EndsWith("Author")) 
				return;

			foreach (OIdNode childNode in oidNode.Nodes) {
				this.contentDescMap_.Remove(minRoot(childNode.oid.root)); 
				addedRoots_.Remove(childNode.oid.root);
				nodeHash_.Remove(minRoot(childNode.oid.root));
				removeNodeFromCachesRecursive(childNode);
			}
		}
		
		/// <summary>
		/// Reinserts all children to the node tree recursively
		/// </summary>
		/// <param name="oidNode"></param>
		public void refreshNode(OIdNode oidNode) {
			// The tables are purged before the child nodes are cleared, because the walk needs
			// those nodes; initChild then refetches, bypassing the catalog cache, through every
			// level.
			removeNodeFromCachesRecursive(oidNode);

			oidNode.Nodes.Clear();
			try {
				this.initChild(oidNode, true, true);
			} catch (Exception e) {
				// Failures are only written to the console, and any children added before the
				// error stay in place.
				Console.WriteLine(e.Message);
			}			
		}
		
		/// <summary>
		/// Fetches content at oidNode and adds a child for each new descriptor whose extension ends
		/// with a customer, facility or department marker, or with an author, transcriptionist or
		/// user-account marker when that flag is set. recurseStructures bypasses the catalog cache
		/// and refreshes every level; otherwise recursive loads one more level.
		/// </summary>
		private void initChild(OIdNode oidNode, bool recursive, bool recurseStructures) {
			// don't do it for the author services, since's it's just one extra method 
                        // call and authors have no children
                        if (oidNode.oid.extension != null && oidNode.oid.extension.EndsWith("Author")) 
				return;

			ServiceCatalogServiceCache catalog = ServerAccessConfigDialog.getSingleton().getServerAccess().getServiceCatalog();
			
			ContentDescriptor[] contentDesc;

				if (recurseStructures)
					contentDesc = catalog.getDataPartitionContentAtBypassCache(oidNode.oid);
				else
					contentDesc = catalog.getDataPartitionContentAt(oidNode.oid);

			if (contentDesc!=null) {
				foreach (ContentDescriptor desc in contentDesc) {
					// A descriptor already known by relative key is skipped; hidden ones are not
					// stored, so they are tested again on later calls.
					if (!this.contentDescMap_.Contains(minRoot(desc.objectId.root))) {
						bool showNode = false;

						if (desc.objectId.extension.EndsWith("MtsoCustomer")) 
							showNode = true;
						else if (desc.objectId.extension.EndsWith("Facility")) 
							showNode = true;
						else if (desc.objectId.extension.EndsWith("Department"))
							showNode = true;
						else if (addAuthor_ && desc.objectId.extension.EndsWith("Author")) 
							showNode = true;
						else if (addTranscriber_ && desc.objectId.extension.EndsWith("Transcriptionist")) 
							showNode = true;
						else if (addUserAccount_ && desc.objectId.extension.EndsWith("UserAccount")) 
							showNode = true;

						// A show path hides every descriptor whose root is not a prefix of that
						// path.
						if (showThisOidPath_!=null && !showThisOidPath_.root.StartsWith(desc.objectId.root))
							showNode = false;

						string minRoot = this.minRoot(desc.objectId.root);
						if (!this.contentDescMap_.Contains(minRoot)) {
							if (showNode)
								this.contentDescMap_.Add(minRoot, desc);
						}
						// addedRoots_ prevents a second node for a root already in the tree, such
						// as one made by createPath.
						if (showNode && !this.addedRoots_.Contains(desc.objectId.root)){
							OIdNode newNode = new OIdNode(getName(this.minRoot(desc.objectId.root), desc.objectId), desc.objectId, !this.lazy_);
							oidNode.Nodes.Add(newNode);
							this.addedRoots_.Add(newNode.oid.root);
							string key = this.minRoot(newNode.oid.root);
							this.nodeHash_.Add(key, newNode);
						}
					}
				}
			}
			// All children are detached and re-added, so the sorted TreeView orders them again and
			// every node with a known descriptor, including ones made by createPath, gets its
			// text, oid and icon refreshed.
			ArrayList nodesAtRoot = new ArrayList();
			foreach (OIdNode node in oidNode.Nodes) {
				nodesAtRoot.Add(node);
			}
			oidNode.Nodes.Clear();
			ContentDescriptor contentDescriptor;
			foreach (OIdNode node in nodesAtRoot) {
				contentDescriptor = this.getContentDescriptor(node.oid);
				if (contentDescriptor!=null) {
					node.Text = getName(this.minRoot(contentDescriptor.objectId.root), contentDescriptor.objectId);
					node.oid = contentDescriptor.objectId;

					// set node specific node image	(again !!!)
					if (contentDescriptor.objectId.extension.IndexOf("MtsoCustomer") >= 0) {
						node.ImageIndex = 6;
					} else if (contentDescriptor.objectId.extension.IndexOf("Facility") >= 0) {
						node.ImageIndex = 1;
					} else if (contentDescriptor.objectId.extension.IndexOf("Department") >= 0) {
						node.ImageIndex = 4;
					} else if (contentDescriptor.objectId.extension.IndexOf("Author") >= 0) {
						node.ImageIndex = 2;
					} else if (contentDescriptor.objectId.extension.IndexOf("Transcriptionist") >= 0) {
						node.ImageIndex = 3;
					}
				}
				oidNode.Nodes.Add(node);
				// A normal load stops one level down because the child call passes recursive as
				// false; a refresh recurses through every level.
				if (recursive && !recurseStructures) 
					this.initChild(node, false, false);
				else if (recursive) {// recursively refresh all structures
					if (recurseStructures) 
						this.initChild(node, true, true);
					}
			}
		}
		private void fireServiceTreeBeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e) {
			OnServiceTreeBeforeSelect(e);
		}

		/// <summary>
		/// Forwards the inner TreeView's BeforeSelect to ServiceTreeBeforeSelect listeners.
		/// </summary>
		private void treeView1_BeforeSelect(object sender, TreeViewCancelEventArgs e) {
			this.fireServiceTreeBeforeSelect(sender, e);
		}
	}
		#endregion
	
}
