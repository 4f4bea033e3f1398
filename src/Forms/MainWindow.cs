#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
#endregion

namespace Bralavan.Qxr.Forms
{
    /// <summary>
    /// The main window: holds the documents and merges the active one's menu items into its menu.
    /// </summary>
    public class MainWindow : Form
    {
        #region Variables
        private string[]                   m_sStartFiles;
        private Dictionary<ToolStripDropDown, ToolStripDropDown> m_MergedDropDowns = new Dictionary<ToolStripDropDown, ToolStripDropDown>();

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printPreviewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pageSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileToolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem jumpToToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshDocumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wordWrapToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox txtFind;
        private System.Windows.Forms.OpenFileDialog ofdDocument;
        #endregion

        #region Construction / Destruction
        /// <summary>
        /// Constructor of the main window.
        /// </summary>
        /// <param name="Files">The files to open once the window is shown.</param>
        public MainWindow(string[] Files)
        {
            InitializeComponent();
            m_sStartFiles = Files;
        }
        #endregion

        #region Events on the main window
        /// <summary>
        /// Opens the files named on the command line.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void MainWindow_Shown(object sender, EventArgs e)
        {
            foreach (string sFile in m_sStartFiles)
            {
                OpenDocument(sFile);
            }
        }

        /// <summary>
        /// A document became active: its menu items take the place of those in the menus. Mono
        /// raises no MdiChildActivate when a document is clicked, but the document's Activated.
        /// </summary>
        /// <param name="sender">The document.</param>
        /// <param name="e">Some arguments.</param>
        private void Document_Activated(object sender, EventArgs e)
        {
            MergeMenus((Form)sender);
        }

        /// <summary>
        /// A document closed: its menu items are given back, and those of the document that is
        /// active now take their place.
        /// </summary>
        /// <param name="sender">The document.</param>
        /// <param name="e">Some arguments.</param>
        private void Document_FormClosed(object sender, FormClosedEventArgs e)
        {
            MergeMenus((ActiveMdiChild == sender) ? null : ActiveMdiChild);
        }

        /// <summary>
        /// Asks for a file and opens it.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ofdDocument.ShowDialog(this) == DialogResult.OK)
            {
                OpenDocument(ofdDocument.FileName);
            }
        }

        /// <summary>
        /// Ends the program.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Some arguments.</param>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Enter in the find box finds the next line with the phrase.
        /// </summary>
        /// <param name="sender">Sender info.</param>
        /// <param name="e">Key arguments.</param>
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                FindNext();
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Opens a document in its own window.
        /// </summary>
        /// <param name="Filename">The file to open.</param>
        private void OpenDocument(string Filename)
        {
            Document myDocument = new Document();
            myDocument.DocumentFilename = Filename;
            myDocument.MdiParent = this;
            myDocument.Activated += new EventHandler(Document_Activated);
            myDocument.FormClosed += new FormClosedEventHandler(Document_FormClosed);
            myDocument.Show();
        }

        /// <summary>
        /// Puts a document's menu items into the menus, in place of those of the document before.
        /// </summary>
        /// <param name="ActiveDocument">The document, or null for none.</param>
        private void MergeMenus(Form ActiveDocument)
        {
            // The runtime's own merge is kept out (AllowMerge is false), because under Mono it
            // loses the replaced items after its first revert; the drop-downs are merged here.
            foreach (KeyValuePair<ToolStripDropDown, ToolStripDropDown> myMerge in m_MergedDropDowns)
            {
                ToolStripManager.RevertMerge(myMerge.Key);
                // Mono tries the shortcuts of all menu items of the program in turn, so the items
                // given back to a document that is no longer active are disabled with its drop-down.
                myMerge.Value.Enabled = false;
            }
            m_MergedDropDowns.Clear();

            if (ActiveDocument != null)
            {
                foreach (ToolStripMenuItem mySource in ActiveDocument.MainMenuStrip.Items)
                {
                    foreach (ToolStripItem myTarget in menuStrip.Items)
                    {
                        ToolStripMenuItem myTargetMenu = myTarget as ToolStripMenuItem;
                        if (myTargetMenu != null && myTargetMenu.Text == mySource.Text)
                        {
                            mySource.DropDown.Enabled = true;
                            ToolStripManager.Merge(mySource.DropDown, myTargetMenu.DropDown);
                            m_MergedDropDowns.Add(myTargetMenu.DropDown, mySource.DropDown);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the next line of the active document that holds the phrase of the find box.
        /// </summary>
        private void FindNext()
        {
            Document myDocument = ActiveMdiChild as Document;
            if (myDocument == null || txtFind.Text.Length == 0)
            {
                return;
            }

            QuickXmlReader myStream = myDocument.XmlReadStream;
            myStream.Search.SearchPhrase = txtFind.Text;
            int iLine = myStream.Search.FindNext();
            if (iLine < 0)
            {
                MessageBox.Show(this, "\"" + txtFind.Text + "\" was not found.", Text);
                return;
            }

            // Scroll ignores a line after the last top line, so that one is asked for instead.
            myDocument.Scroll(Math.Min(iLine, myStream.LineCount - myStream.VisibleLines));
            myDocument.MarkSearchedText();
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pageSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jumpToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.wordWrapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.txtFind = new System.Windows.Forms.ToolStripTextBox();
            this.ofdDocument = new System.Windows.Forms.OpenFileDialog();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.AllowMerge = false;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.txtFind});
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.closeToolStripMenuItem,
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.pageSettingsToolStripMenuItem,
            this.fileToolStripSeparator,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Control)));
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem, printToolStripMenuItem, printPreviewToolStripMenuItem,
            // pageSettingsToolStripMenuItem, jumpToToolStripMenuItem, refreshDocumentToolStripMenuItem,
            // wordWrapToolStripMenuItem: placeholders that the active document's items replace
            // 
            this.closeToolStripMenuItem.Enabled = false;
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.Text = "&Close";
            this.printToolStripMenuItem.Enabled = false;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Text = "Print";
            this.printPreviewToolStripMenuItem.Enabled = false;
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Text = "Print Preview";
            this.pageSettingsToolStripMenuItem.Enabled = false;
            this.pageSettingsToolStripMenuItem.Name = "pageSettingsToolStripMenuItem";
            this.pageSettingsToolStripMenuItem.Text = "Page settings";
            this.jumpToToolStripMenuItem.Enabled = false;
            this.jumpToToolStripMenuItem.Name = "jumpToToolStripMenuItem";
            this.jumpToToolStripMenuItem.Text = "Jump &To";
            this.refreshDocumentToolStripMenuItem.Enabled = false;
            this.refreshDocumentToolStripMenuItem.Name = "refreshDocumentToolStripMenuItem";
            this.refreshDocumentToolStripMenuItem.Text = "&Refresh document";
            this.wordWrapToolStripMenuItem.Enabled = false;
            this.wordWrapToolStripMenuItem.Name = "wordWrapToolStripMenuItem";
            this.wordWrapToolStripMenuItem.Text = "Word wrap";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.jumpToToolStripMenuItem,
            this.refreshDocumentToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wordWrapToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // txtFind
            // 
            this.txtFind.Name = "txtFind";
            // Mono sizes a ToolStripTextBox by its text, so the box gets a width of its own.
            this.txtFind.TextBox.MinimumSize = new System.Drawing.Size(150, 0);
            this.txtFind.ToolTipText = "Find: type a phrase and press Enter";
            this.txtFind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFind_KeyDown);
            // 
            // ofdDocument
            // 
            this.ofdDocument.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
            // 
            // MainWindow
            // 
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.menuStrip);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainWindow";
            this.Text = "XML reader";
            this.Shown += new System.EventHandler(this.MainWindow_Shown);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
