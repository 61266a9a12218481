/*
 * Shows progress in a small fixed, top-most window without control box or taskbar entry; setStatus
 * sets the bar position and the centred status text together.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WebRipper
{
	/// <summary>
	/// Summary description for ProgressDialog.
	/// </summary>
	public class ProgressDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ProgressBar mProgressBar;
		private System.Windows.Forms.Label mStatusLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public ProgressDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public void setStatus( int aProgress, string aStatus )
		{
			// The bar keeps the default range 0 to 100, so ProgressBar.Value throws
			// ArgumentOutOfRangeException for anything outside it: 100 fills it, 101 throws.
			mProgressBar.Value = aProgress;
			mStatusLabel.Text = aStatus;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( ProgressDialog ) );
			this.mProgressBar = new System.Windows.Forms.ProgressBar();
			this.mStatusLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mProgressBar
			// 
			this.mProgressBar.Location = new System.Drawing.Point(8, 8);
			this.mProgressBar.Name = "mProgressBar";
			this.mProgressBar.Size = new System.Drawing.Size(376, 23);
			this.mProgressBar.TabIndex = 0;
			// 
			// mStatusLabel
			// 
			this.mStatusLabel.Location = new System.Drawing.Point(8, 40);
			this.mStatusLabel.Name = "mStatusLabel";
			this.mStatusLabel.Size = new System.Drawing.Size(376, 16);
			this.mStatusLabel.TabIndex = 1;
			this.mStatusLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ProgressDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 62);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.mStatusLabel,
																		  this.mProgressBar});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ProgressDialog";
			this.TopMost = true;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
