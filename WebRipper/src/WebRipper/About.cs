/*
 * Shows a fixed-size dialog, centred on its parent, with the program's name and the version read
 * from ConfigurationManager, and an OK button that closes it.
 */
using System.Windows.Forms;

namespace WebRipper
{
	/// <summary>
	/// The program's name and version, and a button that closes the dialog.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label mLblName;
		private System.Windows.Forms.Button mBtnOk;

		public About()
		{
			mLblName = new Label();
			mLblName.Location = new System.Drawing.Point(8, 16);
			mLblName.Size = new System.Drawing.Size(264, 32);
			mLblName.Text = "WebRipper " + ConfigurationManager.get().getVersion();
			mLblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			mBtnOk = new Button();
			// Giving the button a DialogResult lets a click close the modal dialog with no click
			// handler; as AcceptButton, Enter presses it too.
			mBtnOk.DialogResult = DialogResult.OK;
			mBtnOk.Location = new System.Drawing.Point(100, 64);
			mBtnOk.Text = "OK";
			AcceptButton = mBtnOk;
			ClientSize = new System.Drawing.Size(280, 100);
			Controls.AddRange(new Control[] { mLblName, mBtnOk });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About WebRipper";
		}
	}
}
