namespace AMP.TaskPanel.Config.Elements
{
    partial class SectionAdvanced
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabControl textListGroup;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.RadioButton indentSpace;
        private System.Windows.Forms.RadioButton indentTab;
        private System.Windows.Forms.NumericUpDown indentQty;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox textListCombo;
        private System.Windows.Forms.TextBox bulletText;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton bulletRadio;
        private System.Windows.Forms.TextBox customNumberingSuffix;
        private System.Windows.Forms.RadioButton numberedRadio;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.NumericUpDown indentQty2;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.RadioButton indentTab2;
        private System.Windows.Forms.RadioButton indentSpace2;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ComboBox textListCombo2;
        private System.Windows.Forms.TextBox bulletText2;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.RadioButton bulletRadio2;
        private System.Windows.Forms.TextBox customNumberingSuffix2;
        private System.Windows.Forms.RadioButton numberedRadio2;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TabPage tabPage7;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.NumericUpDown indentQty3;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.RadioButton indentTab3;
        private System.Windows.Forms.RadioButton indentSpace3;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.ComboBox textListCombo3;
        private System.Windows.Forms.TextBox bulletText3;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.RadioButton bulletRadio3;
        private System.Windows.Forms.TextBox customNumberingSuffix3;
        private System.Windows.Forms.RadioButton numberedRadio3;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.ComboBox fontSizeTableBox;
        private System.Windows.Forms.ComboBox fontNameTableBox;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.Panel centerPanel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ComboBox fontSizeListBox;
        private System.Windows.Forms.ComboBox fontNameListBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.ComboBox itemSpacingNumBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label listLabel;
        private System.Windows.Forms.ComboBox paraListBox;
        private System.Windows.Forms.ComboBox tableListBox;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.ComboBox tableTableBox;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.ComboBox tableParaBox;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.ComboBox listListBox;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.ComboBox listTableBox;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.ComboBox listParaBox;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox paraParaBox;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox paraTableBox;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.RadioButton useLocalSettingsBox;
        private System.Windows.Forms.RadioButton useGlobalSettingsBox;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button2 = new System.Windows.Forms.Button();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.useLocalSettingsBox = new System.Windows.Forms.RadioButton();
            this.useGlobalSettingsBox = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.textListGroup = new System.Windows.Forms.TabControl();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.indentSpace = new System.Windows.Forms.RadioButton();
            this.indentTab = new System.Windows.Forms.RadioButton();
            this.indentQty = new System.Windows.Forms.NumericUpDown();
            this.label26 = new System.Windows.Forms.Label();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.textListCombo = new System.Windows.Forms.ComboBox();
            this.bulletText = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.bulletRadio = new System.Windows.Forms.RadioButton();
            this.customNumberingSuffix = new System.Windows.Forms.TextBox();
            this.numberedRadio = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.indentQty2 = new System.Windows.Forms.NumericUpDown();
            this.label27 = new System.Windows.Forms.Label();
            this.indentTab2 = new System.Windows.Forms.RadioButton();
            this.indentSpace2 = new System.Windows.Forms.RadioButton();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.label28 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.textListCombo2 = new System.Windows.Forms.ComboBox();
            this.bulletText2 = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.bulletRadio2 = new System.Windows.Forms.RadioButton();
            this.customNumberingSuffix2 = new System.Windows.Forms.TextBox();
            this.numberedRadio2 = new System.Windows.Forms.RadioButton();
            this.label30 = new System.Windows.Forms.Label();
            this.tabPage7 = new System.Windows.Forms.TabPage();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.indentQty3 = new System.Windows.Forms.NumericUpDown();
            this.label31 = new System.Windows.Forms.Label();
            this.indentTab3 = new System.Windows.Forms.RadioButton();
            this.indentSpace3 = new System.Windows.Forms.RadioButton();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.label32 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.textListCombo3 = new System.Windows.Forms.ComboBox();
            this.bulletText3 = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.bulletRadio3 = new System.Windows.Forms.RadioButton();
            this.customNumberingSuffix3 = new System.Windows.Forms.TextBox();
            this.numberedRadio3 = new System.Windows.Forms.RadioButton();
            this.label34 = new System.Windows.Forms.Label();
            this.fontSizeTableBox = new System.Windows.Forms.ComboBox();
            this.fontNameTableBox = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.fontSizeListBox = new System.Windows.Forms.ComboBox();
            this.fontNameListBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.centerPanel = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.itemSpacingNumBox = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.listLabel = new System.Windows.Forms.Label();
            this.paraListBox = new System.Windows.Forms.ComboBox();
            this.tableListBox = new System.Windows.Forms.ComboBox();
            this.label21 = new System.Windows.Forms.Label();
            this.tableTableBox = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.tableParaBox = new System.Windows.Forms.ComboBox();
            this.label23 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.listListBox = new System.Windows.Forms.ComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this.listTableBox = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.listParaBox = new System.Windows.Forms.ComboBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.paraParaBox = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.paraTableBox = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label16 = new System.Windows.Forms.Label();
            this.tabPage3.SuspendLayout();
            this.textListGroup.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indentQty)).BeginInit();
            this.groupBox6.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabPage6.SuspendLayout();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indentQty2)).BeginInit();
            this.groupBox9.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabPage7.SuspendLayout();
            this.groupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indentQty3)).BeginInit();
            this.groupBox11.SuspendLayout();
            this.panel4.SuspendLayout();
            this.centerPanel.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(233, 434);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(24, 23);
            this.button2.TabIndex = 7;
            this.button2.Text = "...";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.useLocalSettingsBox);
            this.tabPage3.Controls.Add(this.useGlobalSettingsBox);
            this.tabPage3.Controls.Add(this.label1);
            this.tabPage3.Controls.Add(this.textListGroup);
            this.tabPage3.Controls.Add(this.button2);
            this.tabPage3.Controls.Add(this.fontSizeTableBox);
            this.tabPage3.Controls.Add(this.fontNameTableBox);
            this.tabPage3.Controls.Add(this.label5);
            this.tabPage3.Controls.Add(this.button1);
            this.tabPage3.Controls.Add(this.fontSizeListBox);
            this.tabPage3.Controls.Add(this.fontNameListBox);
            this.tabPage3.Controls.Add(this.label3);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(337, 508);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Format";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // useLocalSettingsBox
            // 
            this.useLocalSettingsBox.AutoSize = true;
            this.useLocalSettingsBox.Location = new System.Drawing.Point(12, 44);
            this.useLocalSettingsBox.Name = "useLocalSettingsBox";
            this.useLocalSettingsBox.Size = new System.Drawing.Size(106, 17);
            this.useLocalSettingsBox.TabIndex = 21;
            this.useLocalSettingsBox.TabStop = true;
            this.useLocalSettingsBox.Text = "use local settings";
            this.useLocalSettingsBox.UseVisualStyleBackColor = true;
            this.useLocalSettingsBox.CheckedChanged += new System.EventHandler(this.useLocalSettingsBox_CheckedChanged);
            // 
            // useGlobalSettingsBox
            // 
            this.useGlobalSettingsBox.AutoSize = true;
            this.useGlobalSettingsBox.Location = new System.Drawing.Point(12, 19);
            this.useGlobalSettingsBox.Name = "useGlobalSettingsBox";
            this.useGlobalSettingsBox.Size = new System.Drawing.Size(112, 17);
            this.useGlobalSettingsBox.TabIndex = 20;
            this.useGlobalSettingsBox.TabStop = true;
            this.useGlobalSettingsBox.Text = "use global settings";
            this.useGlobalSettingsBox.UseVisualStyleBackColor = true;
            this.useGlobalSettingsBox.CheckedChanged += new System.EventHandler(this.useGlobalSettingsBox_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Plain text list settings:";
            // 
            // textListGroup
            // 
            this.textListGroup.Controls.Add(this.tabPage5);
            this.textListGroup.Controls.Add(this.tabPage6);
            this.textListGroup.Controls.Add(this.tabPage7);
            this.textListGroup.Location = new System.Drawing.Point(33, 91);
            this.textListGroup.Name = "textListGroup";
            this.textListGroup.SelectedIndex = 0;
            this.textListGroup.Size = new System.Drawing.Size(279, 264);
            this.textListGroup.TabIndex = 0;
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.groupBox7);
            this.tabPage5.Controls.Add(this.groupBox6);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(271, 238);
            this.tabPage5.TabIndex = 0;
            this.tabPage5.Text = "Level 1";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.indentSpace);
            this.groupBox7.Controls.Add(this.indentTab);
            this.groupBox7.Controls.Add(this.indentQty);
            this.groupBox7.Controls.Add(this.label26);
            this.groupBox7.Location = new System.Drawing.Point(6, 150);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(258, 82);
            this.groupBox7.TabIndex = 17;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Indentation";
            // 
            // indentSpace
            // 
            this.indentSpace.AutoSize = true;
            this.indentSpace.Location = new System.Drawing.Point(13, 19);
            this.indentSpace.Name = "indentSpace";
            this.indentSpace.Size = new System.Drawing.Size(61, 17);
            this.indentSpace.TabIndex = 0;
            this.indentSpace.Text = "Spaces";
            this.indentSpace.UseVisualStyleBackColor = true;
            // 
            // indentTab
            // 
            this.indentTab.AutoSize = true;
            this.indentTab.Checked = true;
            this.indentTab.Location = new System.Drawing.Point(100, 19);
            this.indentTab.Name = "indentTab";
            this.indentTab.Size = new System.Drawing.Size(49, 17);
            this.indentTab.TabIndex = 1;
            this.indentTab.TabStop = true;
            this.indentTab.Text = "Tabs";
            this.indentTab.UseVisualStyleBackColor = true;
            // 
            // indentQty
            // 
            this.indentQty.Location = new System.Drawing.Point(67, 54);
            this.indentQty.Name = "indentQty";
            this.indentQty.Size = new System.Drawing.Size(46, 20);
            this.indentQty.TabIndex = 3;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(14, 56);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(49, 13);
            this.label26.TabIndex = 2;
            this.label26.Text = "Quantity:";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.label6);
            this.groupBox6.Controls.Add(this.panel2);
            this.groupBox6.Location = new System.Drawing.Point(6, 13);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(258, 131);
            this.groupBox6.TabIndex = 0;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Type";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label6.Location = new System.Drawing.Point(10, 13);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(244, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Tip: To output a TAB character please type {TAB}";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.textListCombo);
            this.panel2.Controls.Add(this.bulletText);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.bulletRadio);
            this.panel2.Controls.Add(this.customNumberingSuffix);
            this.panel2.Controls.Add(this.numberedRadio);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Location = new System.Drawing.Point(10, 32);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(239, 88);
            this.panel2.TabIndex = 9;
            // 
            // textListCombo
            // 
            this.textListCombo.FormattingEnabled = true;
            this.textListCombo.Location = new System.Drawing.Point(90, 2);
            this.textListCombo.Name = "textListCombo";
            this.textListCombo.Size = new System.Drawing.Size(121, 21);
            this.textListCombo.TabIndex = 1;
            // 
            // bulletText
            // 
            this.bulletText.AcceptsTab = true;
            this.bulletText.Location = new System.Drawing.Point(127, 65);
            this.bulletText.Multiline = true;
            this.bulletText.Name = "bulletText";
            this.bulletText.Size = new System.Drawing.Size(79, 20);
            this.bulletText.TabIndex = 6;
            this.bulletText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Bullet characters:";
            // 
            // bulletRadio
            // 
            this.bulletRadio.AutoSize = true;
            this.bulletRadio.Location = new System.Drawing.Point(3, 51);
            this.bulletRadio.Name = "bulletRadio";
            this.bulletRadio.Size = new System.Drawing.Size(63, 17);
            this.bulletRadio.TabIndex = 4;
            this.bulletRadio.Text = "Bulleted";
            this.bulletRadio.UseVisualStyleBackColor = true;
            // 
            // customNumberingSuffix
            // 
            this.customNumberingSuffix.AcceptsTab = true;
            this.customNumberingSuffix.Location = new System.Drawing.Point(127, 31);
            this.customNumberingSuffix.Multiline = true;
            this.customNumberingSuffix.Name = "customNumberingSuffix";
            this.customNumberingSuffix.Size = new System.Drawing.Size(79, 20);
            this.customNumberingSuffix.TabIndex = 3;
            this.customNumberingSuffix.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // numberedRadio
            // 
            this.numberedRadio.AutoSize = true;
            this.numberedRadio.Checked = true;
            this.numberedRadio.Location = new System.Drawing.Point(4, 4);
            this.numberedRadio.Name = "numberedRadio";
            this.numberedRadio.Size = new System.Drawing.Size(74, 17);
            this.numberedRadio.TabIndex = 0;
            this.numberedRadio.TabStop = true;
            this.numberedRadio.Text = "Numbered";
            this.numberedRadio.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(20, 33);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Follow number with:";
            // 
            // tabPage6
            // 
            this.tabPage6.Controls.Add(this.groupBox8);
            this.tabPage6.Controls.Add(this.groupBox9);
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage6.Size = new System.Drawing.Size(271, 238);
            this.tabPage6.TabIndex = 1;
            this.tabPage6.Text = "Level 2";
            this.tabPage6.UseVisualStyleBackColor = true;
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.indentQty2);
            this.groupBox8.Controls.Add(this.label27);
            this.groupBox8.Controls.Add(this.indentTab2);
            this.groupBox8.Controls.Add(this.indentSpace2);
            this.groupBox8.Location = new System.Drawing.Point(6, 150);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(258, 82);
            this.groupBox8.TabIndex = 1;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Indentation";
            // 
            // indentQty2
            // 
            this.indentQty2.Location = new System.Drawing.Point(67, 54);
            this.indentQty2.Name = "indentQty2";
            this.indentQty2.Size = new System.Drawing.Size(46, 20);
            this.indentQty2.TabIndex = 3;
            this.indentQty2.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(14, 56);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(49, 13);
            this.label27.TabIndex = 2;
            this.label27.Text = "Quantity:";
            // 
            // indentTab2
            // 
            this.indentTab2.AutoSize = true;
            this.indentTab2.Checked = true;
            this.indentTab2.Location = new System.Drawing.Point(100, 19);
            this.indentTab2.Name = "indentTab2";
            this.indentTab2.Size = new System.Drawing.Size(49, 17);
            this.indentTab2.TabIndex = 1;
            this.indentTab2.TabStop = true;
            this.indentTab2.Text = "Tabs";
            this.indentTab2.UseVisualStyleBackColor = true;
            // 
            // indentSpace2
            // 
            this.indentSpace2.AutoSize = true;
            this.indentSpace2.Location = new System.Drawing.Point(13, 19);
            this.indentSpace2.Name = "indentSpace2";
            this.indentSpace2.Size = new System.Drawing.Size(61, 17);
            this.indentSpace2.TabIndex = 0;
            this.indentSpace2.Text = "Spaces";
            this.indentSpace2.UseVisualStyleBackColor = true;
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.label28);
            this.groupBox9.Controls.Add(this.panel3);
            this.groupBox9.Location = new System.Drawing.Point(6, 13);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(258, 131);
            this.groupBox9.TabIndex = 0;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Type";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label28.Location = new System.Drawing.Point(10, 13);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(244, 13);
            this.label28.TabIndex = 0;
            this.label28.Text = "Tip: To output a TAB character please type {TAB}";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textListCombo2);
            this.panel3.Controls.Add(this.bulletText2);
            this.panel3.Controls.Add(this.label29);
            this.panel3.Controls.Add(this.bulletRadio2);
            this.panel3.Controls.Add(this.customNumberingSuffix2);
            this.panel3.Controls.Add(this.numberedRadio2);
            this.panel3.Controls.Add(this.label30);
            this.panel3.Location = new System.Drawing.Point(10, 32);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(239, 88);
            this.panel3.TabIndex = 9;
            // 
            // textListCombo2
            // 
            this.textListCombo2.FormattingEnabled = true;
            this.textListCombo2.Location = new System.Drawing.Point(90, 2);
            this.textListCombo2.Name = "textListCombo2";
            this.textListCombo2.Size = new System.Drawing.Size(121, 21);
            this.textListCombo2.TabIndex = 1;
            // 
            // bulletText2
            // 
            this.bulletText2.AcceptsTab = true;
            this.bulletText2.Location = new System.Drawing.Point(127, 67);
            this.bulletText2.Multiline = true;
            this.bulletText2.Name = "bulletText2";
            this.bulletText2.Size = new System.Drawing.Size(79, 20);
            this.bulletText2.TabIndex = 6;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(21, 71);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(89, 13);
            this.label29.TabIndex = 5;
            this.label29.Text = "Bullet characters:";
            // 
            // bulletRadio2
            // 
            this.bulletRadio2.AutoSize = true;
            this.bulletRadio2.Location = new System.Drawing.Point(3, 51);
            this.bulletRadio2.Name = "bulletRadio2";
            this.bulletRadio2.Size = new System.Drawing.Size(63, 17);
            this.bulletRadio2.TabIndex = 4;
            this.bulletRadio2.Text = "Bulleted";
            this.bulletRadio2.UseVisualStyleBackColor = true;
            // 
            // customNumberingSuffix2
            // 
            this.customNumberingSuffix2.AcceptsTab = true;
            this.customNumberingSuffix2.Location = new System.Drawing.Point(127, 31);
            this.customNumberingSuffix2.Multiline = true;
            this.customNumberingSuffix2.Name = "customNumberingSuffix2";
            this.customNumberingSuffix2.Size = new System.Drawing.Size(79, 20);
            this.customNumberingSuffix2.TabIndex = 3;
            // 
            // numberedRadio2
            // 
            this.numberedRadio2.AutoSize = true;
            this.numberedRadio2.Checked = true;
            this.numberedRadio2.Location = new System.Drawing.Point(4, 4);
            this.numberedRadio2.Name = "numberedRadio2";
            this.numberedRadio2.Size = new System.Drawing.Size(74, 17);
            this.numberedRadio2.TabIndex = 0;
            this.numberedRadio2.TabStop = true;
            this.numberedRadio2.Text = "Numbered";
            this.numberedRadio2.UseVisualStyleBackColor = true;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(20, 33);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(100, 13);
            this.label30.TabIndex = 2;
            this.label30.Text = "Follow number with:";
            // 
            // tabPage7
            // 
            this.tabPage7.Controls.Add(this.groupBox10);
            this.tabPage7.Controls.Add(this.groupBox11);
            this.tabPage7.Location = new System.Drawing.Point(4, 22);
            this.tabPage7.Name = "tabPage7";
            this.tabPage7.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage7.Size = new System.Drawing.Size(271, 238);
            this.tabPage7.TabIndex = 2;
            this.tabPage7.Text = "Level 3";
            this.tabPage7.UseVisualStyleBackColor = true;
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.indentQty3);
            this.groupBox10.Controls.Add(this.label31);
            this.groupBox10.Controls.Add(this.indentTab3);
            this.groupBox10.Controls.Add(this.indentSpace3);
            this.groupBox10.Location = new System.Drawing.Point(6, 150);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(258, 82);
            this.groupBox10.TabIndex = 1;
            this.groupBox10.TabStop = false;
            this.groupBox10.Text = "Indentation";
            // 
            // indentQty3
            // 
            this.indentQty3.Location = new System.Drawing.Point(67, 54);
            this.indentQty3.Name = "indentQty3";
            this.indentQty3.Size = new System.Drawing.Size(46, 20);
            this.indentQty3.TabIndex = 3;
            this.indentQty3.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(14, 56);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(49, 13);
            this.label31.TabIndex = 2;
            this.label31.Text = "Quantity:";
            // 
            // indentTab3
            // 
            this.indentTab3.AutoSize = true;
            this.indentTab3.Checked = true;
            this.indentTab3.Location = new System.Drawing.Point(100, 19);
            this.indentTab3.Name = "indentTab3";
            this.indentTab3.Size = new System.Drawing.Size(49, 17);
            this.indentTab3.TabIndex = 1;
            this.indentTab3.TabStop = true;
            this.indentTab3.Text = "Tabs";
            this.indentTab3.UseVisualStyleBackColor = true;
            // 
            // indentSpace3
            // 
            this.indentSpace3.AutoSize = true;
            this.indentSpace3.Location = new System.Drawing.Point(13, 19);
            this.indentSpace3.Name = "indentSpace3";
            this.indentSpace3.Size = new System.Drawing.Size(61, 17);
            this.indentSpace3.TabIndex = 0;
            this.indentSpace3.Text = "Spaces";
            this.indentSpace3.UseVisualStyleBackColor = true;
            // 
            // groupBox11
            // 
            this.groupBox11.Controls.Add(this.label32);
            this.groupBox11.Controls.Add(this.panel4);
            this.groupBox11.Location = new System.Drawing.Point(6, 13);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Size = new System.Drawing.Size(258, 131);
            this.groupBox11.TabIndex = 0;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Type";
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label32.Location = new System.Drawing.Point(10, 13);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(244, 13);
            this.label32.TabIndex = 0;
            this.label32.Text = "Tip: To output a TAB character please type {TAB}";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.textListCombo3);
            this.panel4.Controls.Add(this.bulletText3);
            this.panel4.Controls.Add(this.label33);
            this.panel4.Controls.Add(this.bulletRadio3);
            this.panel4.Controls.Add(this.customNumberingSuffix3);
            this.panel4.Controls.Add(this.numberedRadio3);
            this.panel4.Controls.Add(this.label34);
            this.panel4.Location = new System.Drawing.Point(10, 32);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(239, 88);
            this.panel4.TabIndex = 9;
            // 
            // textListCombo3
            // 
            this.textListCombo3.FormattingEnabled = true;
            this.textListCombo3.Location = new System.Drawing.Point(90, 2);
            this.textListCombo3.Name = "textListCombo3";
            this.textListCombo3.Size = new System.Drawing.Size(121, 21);
            this.textListCombo3.TabIndex = 1;
            // 
            // bulletText3
            // 
            this.bulletText3.AcceptsTab = true;
            this.bulletText3.Location = new System.Drawing.Point(127, 67);
            this.bulletText3.Multiline = true;
            this.bulletText3.Name = "bulletText3";
            this.bulletText3.Size = new System.Drawing.Size(79, 20);
            this.bulletText3.TabIndex = 6;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(21, 71);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(89, 13);
            this.label33.TabIndex = 5;
            this.label33.Text = "Bullet characters:";
            // 
            // bulletRadio3
            // 
            this.bulletRadio3.AutoSize = true;
            this.bulletRadio3.Location = new System.Drawing.Point(3, 51);
            this.bulletRadio3.Name = "bulletRadio3";
            this.bulletRadio3.Size = new System.Drawing.Size(63, 17);
            this.bulletRadio3.TabIndex = 4;
            this.bulletRadio3.Text = "Bulleted";
            this.bulletRadio3.UseVisualStyleBackColor = true;
            // 
            // customNumberingSuffix3
            // 
            this.customNumberingSuffix3.AcceptsTab = true;
            this.customNumberingSuffix3.Location = new System.Drawing.Point(127, 31);
            this.customNumberingSuffix3.Multiline = true;
            this.customNumberingSuffix3.Name = "customNumberingSuffix3";
            this.customNumberingSuffix3.Size = new System.Drawing.Size(79, 20);
            this.customNumberingSuffix3.TabIndex = 3;
            // 
            // numberedRadio3
            // 
            this.numberedRadio3.AutoSize = true;
            this.numberedRadio3.Checked = true;
            this.numberedRadio3.Location = new System.Drawing.Point(4, 4);
            this.numberedRadio3.Name = "numberedRadio3";
            this.numberedRadio3.Size = new System.Drawing.Size(74, 17);
            this.numberedRadio3.TabIndex = 0;
            this.numberedRadio3.TabStop = true;
            this.numberedRadio3.Text = "Numbered";
            this.numberedRadio3.UseVisualStyleBackColor = true;
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(20, 33);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(100, 13);
            this.label34.TabIndex = 2;
            this.label34.Text = "Follow number with:";
            // 
            // fontSizeTableBox
            // 
            this.fontSizeTableBox.FormattingEnabled = true;
            this.fontSizeTableBox.Location = new System.Drawing.Point(154, 434);
            this.fontSizeTableBox.Name = "fontSizeTableBox";
            this.fontSizeTableBox.Size = new System.Drawing.Size(75, 21);
            this.fontSizeTableBox.TabIndex = 6;
            // 
            // fontNameTableBox
            // 
            this.fontNameTableBox.FormattingEnabled = true;
            this.fontNameTableBox.Location = new System.Drawing.Point(33, 434);
            this.fontNameTableBox.Name = "fontNameTableBox";
            this.fontNameTableBox.Size = new System.Drawing.Size(115, 21);
            this.fontNameTableBox.TabIndex = 5;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(30, 418);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(122, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "Font for plain text tables:";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(233, 387);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(24, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // fontSizeListBox
            // 
            this.fontSizeListBox.FormattingEnabled = true;
            this.fontSizeListBox.Location = new System.Drawing.Point(154, 387);
            this.fontSizeListBox.Name = "fontSizeListBox";
            this.fontSizeListBox.Size = new System.Drawing.Size(75, 21);
            this.fontSizeListBox.TabIndex = 3;
            // 
            // fontNameListBox
            // 
            this.fontNameListBox.FormattingEnabled = true;
            this.fontNameListBox.Location = new System.Drawing.Point(33, 387);
            this.fontNameListBox.Name = "fontNameListBox";
            this.fontNameListBox.Size = new System.Drawing.Size(115, 21);
            this.fontNameListBox.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(30, 372);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(111, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Font for plain text lists:";
            // 
            // fontDialog1
            // 
            this.fontDialog1.AllowVerticalFonts = false;
            this.fontDialog1.FixedPitchOnly = true;
            this.fontDialog1.ShowEffects = false;
            // 
            // centerPanel
            // 
            this.centerPanel.Controls.Add(this.tabControl1);
            this.centerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.centerPanel.Location = new System.Drawing.Point(0, 0);
            this.centerPanel.Name = "centerPanel";
            this.centerPanel.Size = new System.Drawing.Size(345, 534);
            this.centerPanel.TabIndex = 10;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(345, 534);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.itemSpacingNumBox);
            this.tabPage1.Controls.Add(this.label8);
            this.tabPage1.Controls.Add(this.listLabel);
            this.tabPage1.Controls.Add(this.paraListBox);
            this.tabPage1.Controls.Add(this.tableListBox);
            this.tabPage1.Controls.Add(this.label21);
            this.tabPage1.Controls.Add(this.tableTableBox);
            this.tabPage1.Controls.Add(this.label22);
            this.tabPage1.Controls.Add(this.tableParaBox);
            this.tabPage1.Controls.Add(this.label23);
            this.tabPage1.Controls.Add(this.label24);
            this.tabPage1.Controls.Add(this.listListBox);
            this.tabPage1.Controls.Add(this.label17);
            this.tabPage1.Controls.Add(this.listTableBox);
            this.tabPage1.Controls.Add(this.label18);
            this.tabPage1.Controls.Add(this.label19);
            this.tabPage1.Controls.Add(this.listParaBox);
            this.tabPage1.Controls.Add(this.label20);
            this.tabPage1.Controls.Add(this.label9);
            this.tabPage1.Controls.Add(this.paraParaBox);
            this.tabPage1.Controls.Add(this.label10);
            this.tabPage1.Controls.Add(this.paraTableBox);
            this.tabPage1.Controls.Add(this.label11);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(337, 508);
            this.tabPage1.TabIndex = 3;
            this.tabPage1.Text = "Spacing";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // itemSpacingNumBox
            // 
            this.itemSpacingNumBox.FormattingEnabled = true;
            this.itemSpacingNumBox.Location = new System.Drawing.Point(105, 11);
            this.itemSpacingNumBox.Name = "itemSpacingNumBox";
            this.itemSpacingNumBox.Size = new System.Drawing.Size(49, 21);
            this.itemSpacingNumBox.TabIndex = 49;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 42);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(174, 13);
            this.label8.TabIndex = 27;
            this.label8.Text = "Spacing between paragraph and ...";
            // 
            // listLabel
            // 
            this.listLabel.AutoSize = true;
            this.listLabel.Location = new System.Drawing.Point(8, 15);
            this.listLabel.Name = "listLabel";
            this.listLabel.Size = new System.Drawing.Size(94, 13);
            this.listLabel.TabIndex = 45;
            this.listLabel.Text = "Between list items:";
            // 
            // paraListBox
            // 
            this.paraListBox.FormattingEnabled = true;
            this.paraListBox.Location = new System.Drawing.Point(265, 62);
            this.paraListBox.Name = "paraListBox";
            this.paraListBox.Size = new System.Drawing.Size(49, 21);
            this.paraListBox.TabIndex = 32;
            // 
            // tableListBox
            // 
            this.tableListBox.FormattingEnabled = true;
            this.tableListBox.Location = new System.Drawing.Point(265, 240);
            this.tableListBox.Name = "tableListBox";
            this.tableListBox.Size = new System.Drawing.Size(49, 21);
            this.tableListBox.TabIndex = 47;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(187, 243);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(22, 13);
            this.label21.TabIndex = 46;
            this.label21.Text = "list:";
            // 
            // tableTableBox
            // 
            this.tableTableBox.FormattingEnabled = true;
            this.tableTableBox.Location = new System.Drawing.Point(265, 262);
            this.tableTableBox.Name = "tableTableBox";
            this.tableTableBox.Size = new System.Drawing.Size(49, 21);
            this.tableTableBox.TabIndex = 48;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(187, 265);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(33, 13);
            this.label22.TabIndex = 44;
            this.label22.Text = "table:";
            // 
            // tableParaBox
            // 
            this.tableParaBox.FormattingEnabled = true;
            this.tableParaBox.Location = new System.Drawing.Point(265, 217);
            this.tableParaBox.Name = "tableParaBox";
            this.tableParaBox.Size = new System.Drawing.Size(49, 21);
            this.tableParaBox.TabIndex = 43;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(187, 220);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(58, 13);
            this.label23.TabIndex = 42;
            this.label23.Text = "paragraph:";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(7, 220);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(149, 13);
            this.label24.TabIndex = 41;
            this.label24.Text = "Spacing between table and ...";
            // 
            // listListBox
            // 
            this.listListBox.FormattingEnabled = true;
            this.listListBox.Location = new System.Drawing.Point(265, 151);
            this.listListBox.Name = "listListBox";
            this.listListBox.Size = new System.Drawing.Size(49, 21);
            this.listListBox.TabIndex = 39;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(187, 154);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(22, 13);
            this.label17.TabIndex = 38;
            this.label17.Text = "list:";
            // 
            // listTableBox
            // 
            this.listTableBox.FormattingEnabled = true;
            this.listTableBox.Location = new System.Drawing.Point(265, 173);
            this.listTableBox.Name = "listTableBox";
            this.listTableBox.Size = new System.Drawing.Size(49, 21);
            this.listTableBox.TabIndex = 40;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(187, 176);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(33, 13);
            this.label18.TabIndex = 37;
            this.label18.Text = "table:";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(187, 131);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(58, 13);
            this.label19.TabIndex = 35;
            this.label19.Text = "paragraph:";
            // 
            // listParaBox
            // 
            this.listParaBox.FormattingEnabled = true;
            this.listParaBox.Location = new System.Drawing.Point(265, 128);
            this.listParaBox.Name = "listParaBox";
            this.listParaBox.Size = new System.Drawing.Size(49, 21);
            this.listParaBox.TabIndex = 36;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(7, 131);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(138, 13);
            this.label20.TabIndex = 34;
            this.label20.Text = "Spacing between list and ...";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(187, 42);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(58, 13);
            this.label9.TabIndex = 28;
            this.label9.Text = "paragraph:";
            // 
            // paraParaBox
            // 
            this.paraParaBox.FormattingEnabled = true;
            this.paraParaBox.Location = new System.Drawing.Point(265, 39);
            this.paraParaBox.Name = "paraParaBox";
            this.paraParaBox.Size = new System.Drawing.Size(49, 21);
            this.paraParaBox.TabIndex = 29;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(187, 87);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(33, 13);
            this.label10.TabIndex = 31;
            this.label10.Text = "table:";
            // 
            // paraTableBox
            // 
            this.paraTableBox.FormattingEnabled = true;
            this.paraTableBox.Location = new System.Drawing.Point(265, 84);
            this.paraTableBox.Name = "paraTableBox";
            this.paraTableBox.Size = new System.Drawing.Size(49, 21);
            this.paraTableBox.TabIndex = 33;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(187, 65);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(22, 13);
            this.label11.TabIndex = 30;
            this.label11.Text = "list:";
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(4, 41);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(3, 12);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(345, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(82, 534);
            this.panel1.TabIndex = 8;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 3);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(142, 13);
            this.label16.TabIndex = 6;
            this.label16.Text = "Advanced Spacing Settings:";
            // 
            // SectionAdvanced
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(427, 534);
            this.Controls.Add(this.centerPanel);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label16);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SectionAdvanced";
            this.Text = "Advanced Section Settings";
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.textListGroup.ResumeLayout(false);
            this.tabPage5.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indentQty)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tabPage6.ResumeLayout(false);
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indentQty2)).EndInit();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tabPage7.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.indentQty3)).EndInit();
            this.groupBox11.ResumeLayout(false);
            this.groupBox11.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.centerPanel.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
