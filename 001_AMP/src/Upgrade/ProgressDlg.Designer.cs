namespace AMP.Upgrade
{
    partial class ProgressDlg
    {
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
            this.storyCaption = new System.Windows.Forms.Label();
            this.storyLabel = new System.Windows.Forms.Label();
            this.storyProgress = new Janus.Windows.EditControls.UIProgressBar();
            this.bmCaption = new System.Windows.Forms.Label();
            this.bmLabel = new System.Windows.Forms.Label();
            this.bmProgress = new Janus.Windows.EditControls.UIProgressBar();
            this.secCaption = new System.Windows.Forms.Label();
            this.secLabel = new System.Windows.Forms.Label();
            this.secProgress = new Janus.Windows.EditControls.UIProgressBar();
            this.postCaption = new System.Windows.Forms.Label();
            this.postLabel = new System.Windows.Forms.Label();
            this.secPostProcess = new Janus.Windows.EditControls.UIProgressBar();
            this.SuspendLayout();
            // 
            // storyCaption
            // 
            this.storyCaption.AutoSize = true;
            this.storyCaption.Location = new System.Drawing.Point(12, 9);
            this.storyCaption.Name = "storyCaption";
            this.storyCaption.Size = new System.Drawing.Size(90, 13);
            this.storyCaption.TabIndex = 0;
            this.storyCaption.Text = "Story:";
            // 
            // storyLabel
            // 
            this.storyLabel.AutoEllipsis = true;
            this.storyLabel.Location = new System.Drawing.Point(108, 9);
            this.storyLabel.Name = "storyLabel";
            this.storyLabel.Size = new System.Drawing.Size(244, 13);
            this.storyLabel.TabIndex = 1;
            // 
            // storyProgress
            // 
            this.storyProgress.Location = new System.Drawing.Point(15, 25);
            this.storyProgress.Name = "storyProgress";
            this.storyProgress.Size = new System.Drawing.Size(337, 23);
            this.storyProgress.TabIndex = 2;
            this.storyProgress.Text = "storyProgress";
            // 
            // bmCaption
            // 
            this.bmCaption.AutoSize = true;
            this.bmCaption.Location = new System.Drawing.Point(12, 61);
            this.bmCaption.Name = "bmCaption";
            this.bmCaption.Size = new System.Drawing.Size(90, 13);
            this.bmCaption.TabIndex = 3;
            this.bmCaption.Text = "Bookmark:";
            // 
            // bmLabel
            // 
            this.bmLabel.AutoEllipsis = true;
            this.bmLabel.Location = new System.Drawing.Point(108, 61);
            this.bmLabel.Name = "bmLabel";
            this.bmLabel.Size = new System.Drawing.Size(244, 13);
            this.bmLabel.TabIndex = 4;
            // 
            // bmProgress
            // 
            this.bmProgress.Location = new System.Drawing.Point(15, 77);
            this.bmProgress.Name = "bmProgress";
            this.bmProgress.Size = new System.Drawing.Size(337, 23);
            this.bmProgress.TabIndex = 5;
            this.bmProgress.Text = "bmProgress";
            // 
            // secCaption
            // 
            this.secCaption.AutoSize = true;
            this.secCaption.Location = new System.Drawing.Point(12, 113);
            this.secCaption.Name = "secCaption";
            this.secCaption.Size = new System.Drawing.Size(90, 13);
            this.secCaption.TabIndex = 6;
            this.secCaption.Text = "Section:";
            // 
            // secLabel
            // 
            this.secLabel.AutoEllipsis = true;
            this.secLabel.Location = new System.Drawing.Point(108, 113);
            this.secLabel.Name = "secLabel";
            this.secLabel.Size = new System.Drawing.Size(244, 13);
            this.secLabel.TabIndex = 7;
            // 
            // secProgress
            // 
            this.secProgress.Location = new System.Drawing.Point(15, 129);
            this.secProgress.Name = "secProgress";
            this.secProgress.Size = new System.Drawing.Size(337, 23);
            this.secProgress.TabIndex = 8;
            this.secProgress.Text = "secProgress";
            // 
            // postCaption
            // 
            this.postCaption.AutoSize = true;
            this.postCaption.Location = new System.Drawing.Point(12, 165);
            this.postCaption.Name = "postCaption";
            this.postCaption.Size = new System.Drawing.Size(90, 13);
            this.postCaption.TabIndex = 9;
            this.postCaption.Text = "Post processing:";
            // 
            // postLabel
            // 
            this.postLabel.AutoEllipsis = true;
            this.postLabel.Location = new System.Drawing.Point(108, 165);
            this.postLabel.Name = "postLabel";
            this.postLabel.Size = new System.Drawing.Size(244, 13);
            this.postLabel.TabIndex = 10;
            // 
            // secPostProcess
            // 
            this.secPostProcess.Location = new System.Drawing.Point(15, 181);
            this.secPostProcess.Name = "secPostProcess";
            this.secPostProcess.Size = new System.Drawing.Size(337, 23);
            this.secPostProcess.TabIndex = 11;
            this.secPostProcess.Text = "secPostProcess";
            // 
            // ProgressDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(364, 214);
            this.ControlBox = false;
            this.Controls.Add(this.storyProgress);
            this.Controls.Add(this.storyLabel);
            this.Controls.Add(this.storyCaption);
            this.Controls.Add(this.bmProgress);
            this.Controls.Add(this.bmLabel);
            this.Controls.Add(this.bmCaption);
            this.Controls.Add(this.secProgress);
            this.Controls.Add(this.secLabel);
            this.Controls.Add(this.secCaption);
            this.Controls.Add(this.secPostProcess);
            this.Controls.Add(this.postLabel);
            this.Controls.Add(this.postCaption);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Upgrading to AMP 2";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label storyCaption;
        public System.Windows.Forms.Label storyLabel;
        public Janus.Windows.EditControls.UIProgressBar storyProgress;
        private System.Windows.Forms.Label bmCaption;
        public System.Windows.Forms.Label bmLabel;
        public Janus.Windows.EditControls.UIProgressBar bmProgress;
        private System.Windows.Forms.Label secCaption;
        public System.Windows.Forms.Label secLabel;
        public Janus.Windows.EditControls.UIProgressBar secProgress;
        private System.Windows.Forms.Label postCaption;
        public System.Windows.Forms.Label postLabel;
        public Janus.Windows.EditControls.UIProgressBar secPostProcess;
    }
}
