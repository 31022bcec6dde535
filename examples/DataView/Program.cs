// Example for 003_SyteLioDataView on a store of the SyteLio.ServerAccess stand-in.
//   mono DataViewExample.exe [store.xml] [--eager]
// Without a store path it works on a copy of sample-store.xml in the current directory
// (dataview-store.xml), so commits change the copy, not the sample.
// Left: FastServiceCatalogTree (lazy; --eager loads it whole). Selecting a node that offers an
// AuthorService shows its authors in the AuthorTableView on the right; the buttons stage edits,
// deletes, undeletes and status changes, commit them to the store or discard them. Selected
// authors are looked up with StaticAuthorHash and marked in the tree. "Groups" opens GroupsDlg
// for the customer.
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using SyteLio;
using SyteLio.ServerAccess;
using SyteLio.DataView;

namespace DataViewExample
{
    /// <summary>
    /// Main window. table_ is replaced each time a node offering the service is selected; the
    /// author buttons act on whichever table is current and do nothing until one exists.
    /// </summary>
    public class MainForm : Form
    {
        private const string SERVICE = "AuthorService";
        private readonly FastServiceCatalogTree tree_ = new FastServiceCatalogTree();
        private readonly AuthorTableView view_ = new AuthorTableView();
        private readonly Label status_ = new Label();
        private AuthorTable table_;

        public MainForm(bool eager)
        {
            Text = "DataView example - " + ServerAccessConfigDialog.getSingleton().CustomerDisplayName;
            ClientSize = new Size(900, 520);
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Top;
            buttons.Height = 34;
            addButton(buttons, "Edit name", delegate { editName(); });
            // Delete and Undelete only stage changes in the table; nothing reaches the store until
            // Commit.
            addButton(buttons, "Delete", delegate { forSelected(delegate(AuthorProfile ap) { table_.cacheDelete(ap); }); });
            addButton(buttons, "Undelete", delegate { forSelected(delegate(AuthorProfile ap) { table_.cacheUndelete(ap); }); });
            // The status numbers are passed to cacheStatusChange exactly as given, one per button.
            addButton(buttons, "Disable", delegate { setStatus(0); });
            addButton(buttons, "Training", delegate { setStatus(1); });
            addButton(buttons, "Transcription", delegate { setStatus(2); });
            // Commit writes the staged changes, rebuilds the table from the store, then binds it
            // to the view again so the view shows the rebuilt rows.
            addButton(buttons, "Commit", delegate { if (table_ != null) { table_.commitChanges(); table_.BuildTable(true); view_.DataSource = table_; } });
            addButton(buttons, "Discard", delegate { if (table_ != null) { table_.discardChanges(); view_.DataSource = table_; } });
            addButton(buttons, "Groups", delegate { showGroups(); });

            SplitContainer split = new SplitContainer();
            split.Dock = DockStyle.Fill;
            split.FixedPanel = FixedPanel.Panel1;
            tree_.Dock = DockStyle.Fill;
            view_.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(tree_);
            split.Panel2.Controls.Add(view_);
            status_.Dock = DockStyle.Bottom;
            status_.Height = 40;
            Controls.Add(split);
            Controls.Add(buttons);
            Controls.Add(status_);
            split.SplitterDistance = 280;

            ServerAccessConfigDialog login = ServerAccessConfigDialog.getSingleton();
            // The fourth argument is !eager, so the tree loads lazily unless --eager was given;
            // the root is the logged-in customer and only AuthorService is asked for.
            tree_.IniTree(login.CustomerDisplayName, ObjectIdTools.construct(login.Customer), new string[] { SERVICE }, !eager, false, true, false, false);
            tree_.treeView1.AfterSelect += new TreeViewEventHandler(tree_AfterSelect);
            view_.AuthorSelected += new AuthorTableView.AuthorSelectedEventHandler(view_AuthorSelected);
        }

        private static void addButton(Control parent, string text, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.AutoSize = true;
            b.Click += click;
            parent.Controls.Add(b);
        }

        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            OIdNode node = tree_.GetSelectedNode();
            // A node without the service keeps the current table_ and view unchanged.
            if (node == null || !tree_.selectedHasService(SERVICE))
                return;
            // Pairs the selected node's root with the service name to address that node's
            // AuthorService.
            table_ = new AuthorTable(new ObjectId(node.oid.root, SERVICE));
            view_.DataSource = table_;
        }

        private void view_AuthorSelected(object sender, AuthorTableViewEventArgs e)
        {
            // Marks are cleared first, so only the current selection stays marked; an empty
            // selection leaves the tree unmarked.
            tree_.ClearMarkedNodes();
            if (e.OIDs == null)
            {
                status_.Text = "No author selected.";
                return;
            }
            string text = "Selected:";
            // MarkNodes takes one mark per id, so the array has the same length as OIDs and every
            // entry is "selected".
            string[] marks = new string[e.OIDs.Length];
            foreach (ObjectId oid in e.OIDs)
            {
                ContentDescriptor desc = StaticAuthorHash.getAuthorDescriptor(oid);
                // An author that StaticAuthorHash does not know shows only its id.
                text += " " + ObjectIdTools.toString(oid) + (desc == null ? "" : " = " + desc.description + " [" + desc.externalId + "]");
            }
            for (int i = 0; i < marks.Length; i++)
                marks[i] = "selected";
            tree_.MarkNodes(e.OIDs, marks);
            status_.Text = text;
        }

        private delegate void ProfileAction(AuthorProfile ap);

        /// <summary>Runs the action on each selected author's profile (staged copy if there is one).</summary>
        private void forSelected(ProfileAction action)
        {
            if (table_ == null)
                return;
            foreach (Janus.Windows.GridEX.GridEXSelectedItem item in view_.GridEX.SelectedItems)
            {
                // getSelectedProfile reads the table's selectedRow, so each grid row is written
                // there in turn; afterwards selectedRow stays on the last selected item.
                table_.selectedRow = item.GetRow().RowIndex;
                AuthorProfile ap = table_.getSelectedProfile();
                if (ap != null)
                    action(ap);
            }
            // Rebinding makes the grid show the staged changes.
            view_.DataSource = table_;
        }

        private void setStatus(int status)
        {
            forSelected(delegate(AuthorProfile ap) { table_.cacheStatusChange(ap.externalId, status); });
        }

        private void editName()
        {
            forSelected(delegate(AuthorProfile ap)
            {
                // Declining the prompt returns from the delegate and skips only this author; the
                // other selected authors are still asked.
                string last = Prompt("Last name of " + ap.externalId, EntityNameTools.getLastName(ap.name));
                if (last == null)
                    return;
                // Only name parts of type FAM receive the new text; the edit is staged even when
                // the name has no such part.
                foreach (EntityNamePart part in ap.name.entityNamePart)
                    if (part.type == "FAM")
                        part.text = last;
                // The edited profile object is staged as it is, without any copy being made here.
                table_.cacheEdit(ap);
            });
        }

        private void showGroups()
        {
            GroupsDlg dlg = new GroupsDlg();
            // Groups always opens for the logged-in customer, whatever node is selected.
            dlg.showGroups(ObjectIdTools.construct(ServerAccessConfigDialog.getSingleton().Customer));
            dlg.ShowDialog(this);
        }

        private static string Prompt(string question, string value)
        {
            Form f = new Form();
            f.Text = question;
            f.ClientSize = new Size(300, 60);
            TextBox box = new TextBox();
            box.Text = value;
            box.SetBounds(8, 8, 284, 20);
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(216, 32, 76, 24);
            f.Controls.Add(box);
            f.Controls.Add(ok);
            f.AcceptButton = ok;
            // Closing the window without pressing OK gives null, just as declining does.
            return f.ShowDialog() == DialogResult.OK ? box.Text : null;
        }

        [STAThread]
        public static int Main(string[] args)
        {
            // --eager may appear anywhere; the store is the last argument that is not --eager.
            bool eager = Array.IndexOf(args, "--eager") >= 0;
            string store = null;
            foreach (string a in args)
                if (a != "--eager")
                    store = a;
            if (store == null)
            {
                // The default copy lives in the current directory and is made only if it is
                // missing, so commits from earlier runs are kept.
                store = Path.GetFullPath("dataview-store.xml");
                if (!File.Exists(store))
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-store.xml"), store);
            }
            ServerAccessConfigDialog login = ServerAccessConfigDialog.getSingleton();
            // The store path and user name are filled in before the dialog is shown; cancelling it
            // exits with code 1 and no window opens.
            login.Server = store;
            login.Login = Environment.UserName;
            if (login.ShowDialog() != DialogResult.OK)
                return 1;
            // MainForm is built only after login because its constructor reads the customer from
            // the same singleton.
            Application.Run(new MainForm(eager));
            return 0;
        }
    }
}
