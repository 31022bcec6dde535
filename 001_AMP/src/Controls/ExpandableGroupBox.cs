/*
 * A group box with a clickable caption strip that collapses the box to a single button row and
 * expands it back, plus an optional add/remove button near the right edge. Collapsing remembers
 * the current height and hides every child except the two buttons; expanding restores that height
 * and shows them again. The add/remove button's image follows addMode, which owning controls set
 * and read back. Highlighting swaps the back colour and restores the earlier one when cleared.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using AMP.Properties;
using System.ComponentModel;


namespace AMP.Controls
{
    public class ExpandableGroupBox : GroupBox
    {
        private System.ComponentModel.IContainer components;

        Button expandButton = new Button();
        /// <summary>
        /// Public so an owning control can subscribe to its Click; the box itself only changes its
        /// image.
        /// </summary>
        public Button addRemoveButton = new Button();
        bool expanded = true;
        bool addMode = true;
        /// <summary>
        /// Height to restore on expand; replaced by the current height on every collapse.
        /// </summary>
        int oldHeight = 100;
        Color borderColor = Color.Black;
        bool highlighted = false;
        /// <summary>
        /// Back colour saved when highlighting starts, restored when it ends.
        /// </summary>
        Color unhighlightedBackColor;
        
        public ExpandableGroupBox()
        {
            addRemoveButton.BackColor = Color.Transparent;
            addRemoveButton.FlatAppearance.BorderSize = 0;
            addRemoveButton.FlatStyle = FlatStyle.Flat;
            addRemoveButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            addRemoveButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            
            addRemoveButton.ImageAlign = ContentAlignment.TopCenter;
            addRemoveButton.Location = new Point(0, 0);
            addRemoveButton.Name = "addRemoveButton";
            addRemoveButton.Size = new Size(24, 24);
            addRemoveButton.TabIndex = 0;
            addRemoveButton.UseVisualStyleBackColor = false;
            addRemoveButton.Cursor = Cursors.Hand;
            // DoubleBuffered is set on the box itself, not on the button configured above.
            DoubleBuffered = true;

            MouseClick += new MouseEventHandler(ExpandableGroupBox_MouseClick);


            setAddMode(true);

            // Hidden by default; owners opt in through ShowAddRemove.
            ShowAddRemove = false;


            expandButton.BackColor = Color.Transparent;
            expandButton.FlatAppearance.BorderSize = 0;
            expandButton.FlatStyle = FlatStyle.Flat;
            expandButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            expandButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            expandButton.Image = Resources.bullet_arrow_up;
            expandButton.ImageAlign = ContentAlignment.TopCenter;
            expandButton.Location = new Point(0, 0);
            expandButton.Name = "button1";
            expandButton.Size = new Size(20, 20);
            expandButton.TabIndex = 0;
            expandButton.UseVisualStyleBackColor = false;
            expandButton.Cursor = Cursors.Hand;
            expandButton.Click += new EventHandler(expandButton_Click);


            Controls.AddRange(new Control[]{expandButton, addRemoveButton});

            SizeChanged += new EventHandler(ExpandableGroupBox_SizeChanged);

            // Records the height at construction time; a collapse overwrites it before any expand
            // can use it.
            oldHeight = Height;
        }

        void addTooltip_Popup(object sender, PopupEventArgs e)
        {
            
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        void ExpandableGroupBox_MouseClick(object sender, MouseEventArgs e)
        {
            // A click in the top 15 pixels, the caption strip, acts like pressing the expand
            // button.
            if (e.Location.Y < 15)
                expandButton_Click(expandButton, EventArgs.Empty);
        }

        /// <summary>
        /// Tints the box (caption strip included, so it shows while collapsed) to mark the part of
        /// a panel that belongs to the element under Word's cursor; clearing it gives back the
        /// colour the box had before.
        /// </summary>
        public void setHighlight(bool flag)
        {
            // Returning on an unchanged flag keeps the saved colour from being replaced by the
            // highlight colour.
            if (flag == highlighted)
                return;
            highlighted = flag;
            if (highlighted)
            {
                unhighlightedBackColor = BackColor;
                BackColor = SystemColors.Info;
            }
            else
            {
                BackColor = unhighlightedBackColor;
            }
        }

        public bool ShowAddRemove
        {
            get { return addRemoveButton.Visible; }
            set { addRemoveButton.Visible = value; }
        }

        private void expandButton_Click(object sender, EventArgs e)
        {
            // Reads the state through getExpanded, so every toggle passes through the same height
            // and visibility logic.
            setExpanded(!getExpanded());
        }

        private void hideShowControls()
        {
            // Every child except the two buttons follows the expanded flag, so the caption buttons
            // stay usable while collapsed.
            foreach (Control c in Controls)
            {
                if (c != expandButton && c != addRemoveButton)
                    c.Visible = expanded;
            }


            
        }

        public bool getExpanded()
        {
            return expanded;
        }

        public bool getAddMode()
        {
            return addMode;
        }

        public void setAddMode(bool flag)
        {
            addMode = flag;

            if (addMode)
            {
                addRemoveButton.Image = Resources.Symbol_Add;
            }
            else
            {
                addRemoveButton.Image = Resources.Symbol_Delete;
            }
        }
        
        public void setExpanded(bool flag)
        {
            // Calling with the current state does nothing, so the saved height is not overwritten.
            if (expanded == flag)
                return;

            expanded = flag;

            if (expanded)
            {
                Height = oldHeight;
                expandButton.Image = Resources.bullet_arrow_up;
            }
            else
            {
                oldHeight = Height;
                // Collapsed height equals the add/remove button height, 24 pixels as built in the
                // constructor.
                Height = addRemoveButton.Height;
                expandButton.Image = Resources.bullet_arrow_down;
            }

            hideShowControls();

        }

        public override string Text
        {
            // Three leading spaces leave room for the expand button in the caption; the setter
            // trims, so setting "   Title" stores "Title" and reading returns "   Title" again.
            get { return "   " + base.Text; }
            set { base.Text = value.Trim(); }
        }

        private void ExpandableGroupBox_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the add/remove button 21 pixels from the right edge; for example, a width of
            // 194 places it at x = 173.
            addRemoveButton.Location = new Point(Width - 21, addRemoveButton.Location.Y);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
