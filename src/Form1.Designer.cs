namespace OAuth2_Anaf
{
    partial class Form1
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtClientId = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtClientSecret = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtCallback = new System.Windows.Forms.TextBox();
            this.btnToken = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.txtBearer = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtRefresh = new System.Windows.Forms.TextBox();
            this.lblRezultat = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Client ID";
            // 
            // txtClientId
            // 
            this.txtClientId.Location = new System.Drawing.Point(110, 12);
            this.txtClientId.Name = "txtClientId";
            this.txtClientId.Size = new System.Drawing.Size(460, 20);
            this.txtClientId.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Client Secret";
            // 
            // txtClientSecret
            // 
            this.txtClientSecret.Location = new System.Drawing.Point(110, 38);
            this.txtClientSecret.Name = "txtClientSecret";
            this.txtClientSecret.Size = new System.Drawing.Size(460, 20);
            this.txtClientSecret.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Callback URL";
            // 
            // txtCallback
            // 
            this.txtCallback.Location = new System.Drawing.Point(110, 64);
            this.txtCallback.Name = "txtCallback";
            this.txtCallback.Size = new System.Drawing.Size(460, 20);
            this.txtCallback.TabIndex = 5;
            // 
            // btnToken
            // 
            this.btnToken.Location = new System.Drawing.Point(110, 90);
            this.btnToken.Name = "btnToken";
            this.btnToken.Size = new System.Drawing.Size(100, 23);
            this.btnToken.TabIndex = 6;
            this.btnToken.Text = "Preia token";
            this.btnToken.UseVisualStyleBackColor = true;
            this.btnToken.Click += new System.EventHandler(this.btnToken_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 125);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Bearer token";
            // 
            // txtBearer
            // 
            this.txtBearer.Location = new System.Drawing.Point(110, 122);
            this.txtBearer.Name = "txtBearer";
            this.txtBearer.Size = new System.Drawing.Size(460, 20);
            this.txtBearer.TabIndex = 8;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 151);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Refresh token";
            // 
            // txtRefresh
            // 
            this.txtRefresh.Location = new System.Drawing.Point(110, 148);
            this.txtRefresh.Name = "txtRefresh";
            this.txtRefresh.Size = new System.Drawing.Size(460, 20);
            this.txtRefresh.TabIndex = 10;
            // 
            // lblRezultat
            // 
            this.lblRezultat.Location = new System.Drawing.Point(12, 180);
            this.lblRezultat.Name = "lblRezultat";
            this.lblRezultat.Size = new System.Drawing.Size(558, 40);
            this.lblRezultat.TabIndex = 11;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 231);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtClientId);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtClientSecret);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtCallback);
            this.Controls.Add(this.btnToken);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtBearer);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtRefresh);
            this.Controls.Add(this.lblRezultat);
            this.Name = "Form1";
            this.Text = "OAuth2 ANAF";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtClientId;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtClientSecret;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtCallback;
        private System.Windows.Forms.Button btnToken;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtBearer;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtRefresh;
        private System.Windows.Forms.Label lblRezultat;
    }
}
