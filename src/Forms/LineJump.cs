/*
 * A modal dialog that asks for a line number: the caller sets MaxLines to bound the spinner, shows
 * the form, and reads JumpToLine after OK. The OK and Cancel buttons are the form's accept and
 * cancel buttons, so Enter and Escape close it with the matching DialogResult.
 */
#region Using directives

using System;
using System.Windows.Forms;
#endregion

namespace Bralavan.Qxr.Forms
{
    /// <summary>
    /// Asks for the line number to jump to.
    /// </summary>
    public class LineJump : Form
    {
        #region Variables
        private System.Windows.Forms.Label lblLineNumber;
        private System.Windows.Forms.NumericUpDown numLineNumber;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the dialog.
        /// </summary>
        public LineJump()
        {
            InitializeComponent();
        }
        #endregion

        #region Functions
        /// <summary>
        /// The highest line number that can be chosen.
        /// </summary>
        public int MaxLines
        {
            set
            {
                // The spinner's Minimum stays at its default of 0, so the range is 0 to value. A
                // current Value above the new Maximum is lowered to it.
                numLineNumber.Maximum = value;
            }
        }

        /// <summary>
        /// The chosen line number, between 0 and MaxLines.
        /// </summary>
        public int JumpToLine
        {
            get
            {
                // The spinner holds a decimal, and its range keeps the cast within int.
                return (int)numLineNumber.Value;
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblLineNumber = new System.Windows.Forms.Label();
            this.numLineNumber = new System.Windows.Forms.NumericUpDown();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numLineNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // lblLineNumber
            // 
            this.lblLineNumber.AutoSize = true;
            this.lblLineNumber.Location = new System.Drawing.Point(12, 15);
            this.lblLineNumber.Name = "lblLineNumber";
            this.lblLineNumber.Text = "Line number :";
            // 
            // numLineNumber
            // 
            this.numLineNumber.Location = new System.Drawing.Point(95, 12);
            this.numLineNumber.Name = "numLineNumber";
            this.numLineNumber.Size = new System.Drawing.Size(120, 20);
            this.numLineNumber.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(59, 45);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(140, 45);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // LineJump
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(227, 80);
            this.Controls.Add(this.lblLineNumber);
            this.Controls.Add(this.numLineNumber);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LineJump";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Jump To";
            ((System.ComponentModel.ISupportInitialize)(this.numLineNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
