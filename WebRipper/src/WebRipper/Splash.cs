using System.Drawing;
using System.IO.Compression;
using System.ComponentModel;
using System.Windows.Forms;


namespace WebRipper
{
	/// <summary>
	/// Startup splash with a status line. Only one instance is kept, and it is reached through the
	/// static methods below.
	/// </summary>
	public class Splash : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.Label mLblStatus;
		private System.ComponentModel.Container components = null;
		private static Splash mSThis=null;

    public Splash()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

    /// <summary>
    /// Does nothing when no splash is shown, so callers may report status whether or not the splash
    /// exists.
    /// </summary>
    public static void setStatusText(string status)
    {
      if( mSThis!=null )
      {
        mSThis.mLblStatus.Text=status;
        // Refresh repaints at once instead of waiting for a paint message, so the new text shows
        // while the caller keeps working.
        mSThis.mLblStatus.Refresh();
        mSThis.Refresh();
      }
    }


    /// <summary>
    /// Creates and shows the splash when none is open; later calls return the same form.
    /// </summary>
    public static Splash showSplash()
    {
      if( mSThis==null )
      {
        mSThis=new Splash();
        mSThis.Show();
        mSThis.Refresh();
      }
      return mSThis;
    }

    public static void closeSplash()
    {
      if( mSThis!=null )
      {
        mSThis.Close();
        mSThis=null;
      }
    }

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


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Splash));
      this.mLblStatus = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // mLblStatus
      // 
      this.mLblStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.mLblStatus.Location = new System.Drawing.Point(0, 176);
      this.mLblStatus.Name = "mLblStatus";
      this.mLblStatus.Size = new System.Drawing.Size(328, 16);
      this.mLblStatus.TabIndex = 1;
      this.mLblStatus.Text = "Initializing WebRipper...";
      this.mLblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // Splash
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
      this.ClientSize = new System.Drawing.Size(330, 192);
      this.ControlBox = false;
      this.Controls.Add(this.mLblStatus);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "Splash";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "WebRipper - GarmeTia (c) 2005 - 2009";
      this.TopMost = true;
      this.ResumeLayout(false);

    }
		#endregion
	}
}
