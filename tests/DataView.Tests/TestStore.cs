/*
 * Test helpers that build a small XML store in a unique temp file and connect the shared login
 * dialog to it, then let tests read author elements back from that file, show controls in a form,
 * answer modal dialogs from a timer and locate nested controls by type and name or text. The login
 * dialog is a singleton, and test parallelization is disabled for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SyteLio.ServerAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataView.Tests
{
    /// <summary>Writes a small store, logs in to it, hosts controls and closes modal boxes.</summary>
    internal static class TestStore
    {
        /// <summary>
        /// Each id appends a dot segment to its parent's id, so JSMITH is CUSTOMER + ".3.1.1".
        /// </summary>
        public const string CUSTOMER = "2.16.840.1.113883.3.21.7";
        public const string FACILITY = CUSTOMER + ".3";
        public const string DEPT = FACILITY + ".1";
        public const string JSMITH = DEPT + ".1";
        public const string MJONES = DEPT + ".2";
        public const string PBROWN = DEPT + ".3";

        /// <summary>
        /// Arguments are pasted into single-quoted attributes and element text unescaped, so they
        /// must not contain quotes or markup characters; description is first and last name joined
        /// by a space.
        /// </summary>
        private static string author(string oid, string eid, string first, string last, int status, string score)
        {
            return "<node oid='" + oid + "' type='Author' externalId='" + eid + "' description='" + first + " " + last + "' status='" + status + "' qualityScore='" + score + "'>"
                + "<name><part type='GIV'>" + first + "</part><part type='FAM'>" + last + "</part></name></node>";
        }

        /// <summary>
        /// Builds customer, user group, facility, department and three authors with status 2, 1 and
        /// 0, nesting each author inside the department node.
        /// </summary>
        public static string Write(int internalVersion)
        {
            string xml = "<store internalVersion='" + internalVersion + "'><catalog>"
                + "<node oid='" + CUSTOMER + "' type='MtsoCustomer' externalId='T' description='Test Customer'><service name='UserManager'/>"
                + "<node oid='" + CUSTOMER + ".1' type='UserGroup' externalId='Readers' description='Reading'/>"
                + "<node oid='" + FACILITY + "' type='Facility' externalId='MAIN' description='Main'>"
                + "<node oid='" + DEPT + "' type='Department' externalId='RAD' description='Radiology'><service name='AuthorService'/>"
                + author(JSMITH, "jsmith", "John", "Smith", 2, "0.91234")
                + author(MJONES, "mjones", "Mary", "Jones", 1, "0.75")
                + author(PBROWN, "pbrown", "Paul", "Brown", 0, "0.5")
                + "</node></node></node></catalog></store>";
            // A new GUID per call keeps each test's store apart; the file is not deleted here, so
            // the returned path stays the caller's concern.
            string path = Path.Combine(Path.GetTempPath(), "dataview-test-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, xml);
            // The dialog is a shared singleton, so Customer and Server are reset before Connect; a
            // failed connect fails the test with LastError as the message.
            ServerAccessConfigDialog login = ServerAccessConfigDialog.getSingleton();
            login.Customer = "";
            login.Server = path;
            Assert.True(login.Connect(), login.LastError);
            return path;
        }

        public static SyteLio.ObjectId Service
        {
            // Pairs the department id with the service name declared on the department node.
            get { return new SyteLio.ObjectId(DEPT, "AuthorService"); }
        }

        /// <summary>The store's author element with that external id, or null.</summary>
        public static XmlElement Author(string path, string externalId)
        {
            // Loads the file afresh on each call, so it reflects whatever was last saved to the
            // store.
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return (XmlElement)doc.SelectSingleNode("//node[@type='Author' and @externalId='" + externalId + "']");
        }

        public static Form Host(Control control)
        {
            Form form = new Form();
            // Show is non-modal; DoEvents then handles pending messages before the test inspects
            // the control.
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs the action while a timer answers every modal window: onModal may act on it (and
        /// return true when it closed it itself); otherwise it is closed. Returns the windows' texts.
        /// </summary>
        public static List<string> AnswerModals(Action action, Func<Form, bool> onModal)
        {
            List<string> seen = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 100;
            // Ticks only arrive while the UI thread pumps messages, for example inside a
            // ShowDialog loop started by the action.
            timer.Tick += delegate
            {
                // OpenForms is copied first because closing a form during enumeration would change
                // the collection.
                List<Form> forms = new List<Form>();
                foreach (Form f in Application.OpenForms)
                    forms.Add(f);
                foreach (Form f in forms)
                {
                    if (!f.Modal)
                        continue;
                    seen.Add(f.Text + ": " + allText(f));
                    if (onModal == null || !onModal(f))
                        f.Close();
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Runs even when the action throws, so no later tick closes another test's
                // dialogs.
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }

        /// <summary>
        /// Depth-first: each child's text is followed by its descendants' texts.
        /// </summary>
        private static string allText(Control c)
        {
            string s = "";
            foreach (Control child in c.Controls)
                s += child.Text + " " + allText(child);
            return s;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                // Pre-order search returning the first match; a null name matches any control of
                // type T.
                if (c is T && (name == null || c.Name == name || c.Text == name))
                    return (T)c;
                T found = Find<T>(c, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
