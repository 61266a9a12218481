/*
 * Builds a WebRipperJob from either a targeted rip (addresses, limits, restrictions, file filters,
 * size and picture bounds, keyword filters) or a search rip (words and a category), and mTargeted
 * decides which controls are shown. The constructor fills the filter list and the engine
 * categories from a new FilterManager. The chosen builder then changes that FilterManager and
 * hands it to the job. On OK a null job shows a message; otherwise the dialog closes with
 * DialogResult.OK and the caller reads getJob.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace WebRipper
{
	/// <summary>
	/// The new-job dialog: a targeted rip of given addresses, or a search rip of words sent to the
	/// search engine of a category. On OK it holds the job, built with its own filter manager.
	/// </summary>
	internal class NewJobDialog : System.Windows.Forms.Form
	{
		private bool mTargeted;
		/// <summary>
		/// Its filters line up index for index with the items of mLstFilters, which
		/// createTargetedJob relies on when it copies the check marks back.
		/// </summary>
		private FilterManager mFilterManager;
		private WebRipperJob mJob;
		/// <summary>
		/// Filled by mBtnAddKeyword_Click in the same order as the text lines of the matching list
		/// box.
		/// </summary>
		private ArrayList mDownloadKeywordFilters = new ArrayList();
		private ArrayList mSpiderKeywordFilters = new ArrayList();

		private TextBox mTxtJobName = new TextBox();
		private TextBox mTxtAddresses = new TextBox();
		private NumericUpDown mNumMaxPages = new NumericUpDown();
		private NumericUpDown mNumLevels = new NumericUpDown();
		private ComboBox mCboPageRestriction = new ComboBox();
		private ComboBox mCboFileRestriction = new ComboBox();
		private CheckedListBox mLstFilters = new CheckedListBox();
		private NumericUpDown mNumMinKb = new NumericUpDown();
		private NumericUpDown mNumMaxKb = new NumericUpDown();
		private NumericUpDown mNumMinWidth = new NumericUpDown();
		private NumericUpDown mNumMinHeight = new NumericUpDown();
		private NumericUpDown mNumMaxWidth = new NumericUpDown();
		private NumericUpDown mNumMaxHeight = new NumericUpDown();
		private TextBox mTxtKeyword = new TextBox();
		private ComboBox mCboKeywordType = new ComboBox();
		private ComboBox mCboFragment = new ComboBox();
		private Button mBtnAddDownloadKeyword = new Button();
		private Button mBtnAddSpiderKeyword = new Button();
		private ListBox mLstDownloadKeywords = new ListBox();
		private ListBox mLstSpiderKeywords = new ListBox();
		private TextBox mTxtWords = new TextBox();
		private ComboBox mCboCategory = new ComboBox();
		private Label mLblMessage = new Label();
		private Button mBtnOk = new Button();
		private Button mBtnCancel = new Button();

		public NewJobDialog( bool aTargeted, string aAddress )
		{
			mTargeted = aTargeted;
			mFilterManager = new FilterManager();
			InitializeComponent();
			ArrayList filters = mFilterManager.getFilters();
			for( int i = 0; i < filters.Count; i++ )
			{
				ScanFilter filter = (ScanFilter)filters[ i ];
				mLstFilters.Items.Add( filter.getFilterName(), filter.isSelected() );
				// A category is listed once, and only if it has a search engine, so
				// createSearchJob can use the engine without a null check.
				if( mFilterManager.getSearchEngine( filter.getCategory() ) != null && !mCboCategory.Items.Contains( filter.getCategory() ) )
					mCboCategory.Items.Add( filter.getCategory() );
			}
			if( mCboCategory.Items.Count > 0 )
				mCboCategory.SelectedIndex = 0;
			// A null address leaves the address box empty.
			if( aAddress != null )
				mTxtAddresses.Text = aAddress;
		}

		public WebRipperJob getJob()
		{
			return mJob;
		}

		/// <summary>
		/// Row r starts at y = 8 + 28r, and a control n rows tall is 28n - 4 high. For example, row
		/// 4 with one row gives y = 120 and height 24, which leaves 4 pixels between rows.
		/// </summary>
		private void add( Control aControl, int aX, int aRow, int aWidth, int aRows, string aText )
		{
			aControl.Location = new Point( aX, 8 + aRow * 28 );
			aControl.Size = new Size( aWidth, aRows * 28 - 4 );
			if( aText != null )
				aControl.Text = aText;
			Controls.Add( aControl );
		}

		/// <summary>
		/// The combo box index is used as the LinkFactory.LinkRequirements value both when
		/// preselecting and when building the job, so the restriction strings must keep the enum's
		/// order. The last row value (15 or 2) sets the client height, for example 8 + 16 * 28 =
		/// 456.
		/// </summary>
		private void InitializeComponent()
		{
			string[] restrictions = { "On the host", "Under the start folder", "None" };
			int row = 0;
			if( mTargeted )
			{
				Text = "New targeted rip";
				add( new Label(), 8, 0, 128, 1, "Job name" );
				add( mTxtJobName, 140, 0, 380, 1, null );
				add( new Label(), 8, 1, 128, 1, "Addresses, one a line" );
				add( mTxtAddresses, 140, 1, 380, 3, null );
				mTxtAddresses.Multiline = true;
				add( new Label(), 8, 4, 128, 1, "Pages (-1 none)" );
				add( mNumMaxPages, 140, 4, 100, 1, null );
				mNumMaxPages.Minimum = -1;
				mNumMaxPages.Maximum = 1000000;
				mNumMaxPages.Value = -1;
				add( new Label(), 260, 4, 128, 1, "Levels (-1 none)" );
				add( mNumLevels, 400, 4, 100, 1, null );
				mNumLevels.Minimum = -1;
				mNumLevels.Value = 2;
				add( new Label(), 8, 5, 128, 1, "Pages restricted" );
				add( mCboPageRestriction, 140, 5, 110, 1, null );
				add( new Label(), 260, 5, 128, 1, "Files restricted" );
				add( mCboFileRestriction, 400, 5, 120, 1, null );
				mCboPageRestriction.DropDownStyle = ComboBoxStyle.DropDownList;
				mCboFileRestriction.DropDownStyle = ComboBoxStyle.DropDownList;
				mCboPageRestriction.Items.AddRange( restrictions );
				mCboFileRestriction.Items.AddRange( restrictions );
				mCboPageRestriction.SelectedIndex = (int)LinkFactory.LinkRequirements.boundToHost;
				mCboFileRestriction.SelectedIndex = (int)LinkFactory.LinkRequirements.none;
				add( new Label(), 8, 6, 128, 1, "Files to download" );
				add( mLstFilters, 140, 6, 380, 3, null );
				mLstFilters.CheckOnClick = true;
				add( new Label(), 8, 9, 128, 1, "Min KB (-1 none)" );
				add( mNumMinKb, 140, 9, 100, 1, null );
				add( new Label(), 260, 9, 128, 1, "Max KB (-1 none)" );
				add( mNumMaxKb, 400, 9, 100, 1, null );
				mNumMinKb.Minimum = mNumMaxKb.Minimum = -1;
				mNumMinKb.Maximum = mNumMaxKb.Maximum = 10000000;
				mNumMinKb.Value = mNumMaxKb.Value = -1;
				add( new Label(), 8, 10, 128, 1, "Min picture (0 none)" );
				add( mNumMinWidth, 140, 10, 50, 1, null );
				add( mNumMinHeight, 192, 10, 50, 1, null );
				add( new Label(), 260, 10, 128, 1, "Max picture (0 none)" );
				add( mNumMaxWidth, 400, 10, 50, 1, null );
				add( mNumMaxHeight, 452, 10, 50, 1, null );
				mNumMinWidth.Maximum = mNumMinHeight.Maximum = mNumMaxWidth.Maximum = mNumMaxHeight.Maximum = 100000;
				add( new Label(), 8, 11, 128, 1, "Keyword" );
				add( mTxtKeyword, 140, 11, 130, 1, null );
				add( mCboKeywordType, 276, 11, 110, 1, null );
				add( mCboFragment, 392, 11, 128, 1, null );
				mCboKeywordType.DropDownStyle = ComboBoxStyle.DropDownList;
				mCboKeywordType.Items.AddRange( new object[] { "Include", "Exclude" } );
				mCboKeywordType.SelectedIndex = 0;
				mCboFragment.DropDownStyle = ComboBoxStyle.DropDownList;
				mCboFragment.Items.AddRange( new object[] { "Whole link", "Path", "File name" } );
				mCboFragment.SelectedIndex = 0;
				add( mBtnAddDownloadKeyword, 140, 12, 188, 1, "Add to download filters" );
				add( mBtnAddSpiderKeyword, 332, 12, 188, 1, "Add to spider filters" );
				mBtnAddDownloadKeyword.Click += new EventHandler( mBtnAddKeyword_Click );
				mBtnAddSpiderKeyword.Click += new EventHandler( mBtnAddKeyword_Click );
				add( mLstDownloadKeywords, 140, 13, 188, 2, null );
				add( mLstSpiderKeywords, 332, 13, 188, 2, null );
				row = 15;
			}
			else
			{
				Text = "New search rip";
				add( new Label(), 8, 0, 128, 1, "Search for" );
				add( mTxtWords, 140, 0, 380, 1, null );
				add( new Label(), 8, 1, 128, 1, "Category" );
				add( mCboCategory, 140, 1, 200, 1, null );
				mCboCategory.DropDownStyle = ComboBoxStyle.DropDownList;
				row = 2;
			}
			add( mLblMessage, 8, row, 300, 1, "" );
			mLblMessage.ForeColor = Color.Red;
			add( mBtnOk, 360, row, 76, 1, "OK" );
			add( mBtnCancel, 444, row, 76, 1, "Cancel" );
			mBtnOk.Click += new EventHandler( mBtnOk_Click );
			mBtnCancel.DialogResult = DialogResult.Cancel;
			AcceptButton = mBtnOk;
			CancelButton = mBtnCancel;
			ClientSize = new Size( 528, 8 + ( row + 1 ) * 28 );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// Adds the keyword, include or exclude, on its fragment, to the download or spider filters.
		/// </summary>
		private void mBtnAddKeyword_Click( object sender, EventArgs e )
		{
			// Only an empty box is ignored; a keyword made of spaces is added as it is.
			if( mTxtKeyword.Text.Length == 0 )
				return;
			// Index 0 is Include, so it makes an inclusive filter. The fragment index is cast
			// straight to the enum, so the items must stay in the order NoFragment, Path, File.
			KeywordFilter filter = new KeywordFilter( mTxtKeyword.Text, mCboKeywordType.SelectedIndex == 0,
				(KeywordFilter.Fragment)mCboFragment.SelectedIndex );
			string text = mCboKeywordType.Text + " \"" + mTxtKeyword.Text + "\" in " + mCboFragment.Text;
			// Both add buttons share this handler; the sender picks the target list.
			if( sender == mBtnAddDownloadKeyword )
			{
				mDownloadKeywordFilters.Add( filter );
				mLstDownloadKeywords.Items.Add( text );
			}
			else
			{
				mSpiderKeywordFilters.Add( filter );
				mLstSpiderKeywords.Items.Add( text );
			}
			mTxtKeyword.Text = "";
		}

		/// <summary>
		/// Builds the job; a wrong entry is answered with a message and the dialog stays open.
		/// </summary>
		private void mBtnOk_Click( object sender, EventArgs e )
		{
			mJob = mTargeted ? createTargetedJob() : createSearchJob();
			if( mJob == null )
			{
				mLblMessage.Text = mTargeted ? "Enter a valid web address." : "Enter the words to search for.";
				return;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private WebRipperJob createTargetedJob()
		{
			ArrayList addresses = new ArrayList();
			// A single address line that is not absolute http or https rejects the whole job.
			// Blank lines are skipped.
			foreach( string line in mTxtAddresses.Lines )
			{
				Uri uri;
				if( line.Trim().Length == 0 )
					continue;
				if( !Uri.TryCreate( line.Trim(), UriKind.Absolute, out uri ) || ( uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps ) )
					return null;
				addresses.Add( uri.AbsoluteUri );
			}
			if( addresses.Count == 0 )
				return null;
			// Works by index, because the list was filled from getFilters in the same order.
			for( int i = 0; i < mLstFilters.Items.Count; i++ )
				((ScanFilter)mFilterManager.getFilters()[ i ]).setSelected( mLstFilters.GetItemChecked( i ) );
			// With no name given, the host of the first address names the job.
			string name = mTxtJobName.Text.Trim().Length > 0 ? mTxtJobName.Text.Trim() : new Uri( (string)addresses[ 0 ] ).Host;
			WebRipperJob job = new WebRipperJob( name, addresses, (int)mNumMaxPages.Value, (int)mNumLevels.Value,
				mCboPageRestriction.SelectedIndex, mCboFileRestriction.SelectedIndex, mFilterManager, (int)mNumMinKb.Value, (int)mNumMaxKb.Value );
			// All four at 0 means no picture restriction, which the downloader knows as 1 x 1.
			if( mNumMinWidth.Value + mNumMinHeight.Value + mNumMaxWidth.Value + mNumMaxHeight.Value > 0 )
			{
				// Once any of the four is nonzero, both sizes are set as entered, zeros included.
				job.setMinimumImageRestrictions( new Size( (int)mNumMinWidth.Value, (int)mNumMinHeight.Value ) );
				job.setMaximumImageRestrictions( new Size( (int)mNumMaxWidth.Value, (int)mNumMaxHeight.Value ) );
			}
			// An empty list is passed as null.
			job.setDownloadKeywordFilters( mDownloadKeywordFilters.Count > 0 ? mDownloadKeywordFilters : null );
			job.setSpiderKeywordFilters( mSpiderKeywordFilters.Count > 0 ? mSpiderKeywordFilters : null );
			return job;
		}

		/// <summary>
		/// The start address is the engine's query address with the words in it, and its safe
		/// search part when safe search is on; the engine's own links are not downloaded.
		/// </summary>
		private WebRipperJob createSearchJob()
		{
			string words = mTxtWords.Text.Trim();
			// No category means no filter had a search engine.
			if( words.Length == 0 || mCboCategory.SelectedItem == null )
				return null;
			string category = (string)mCboCategory.SelectedItem;
			XmlElement engine = mFilterManager.getSearchEngine( category );
			// The address attribute is a format string; the escaped words replace its {0}.
			string address = String.Format( engine.GetAttribute( "address" ), Uri.EscapeDataString( words ) );
			if( ConfigurationManager.get().getSafeSearchEnabled() )
				address = address + engine.GetAttribute( "safesearch" );
			// Only the part before the first '?' is kept, lowercased, so the value no longer
			// depends on the words or the safe search part.
			mFilterManager.setIgnoreAddress( address.Split( '?' )[ 0 ].ToLower() );
			mFilterManager.selectAllFiltersOfCategory( category );
			ArrayList addresses = new ArrayList();
			addresses.Add( address );
			// A search job has no page limit, one level, no page or file restrictions and no size
			// limits, and its name is the words.
			WebRipperJob job = new WebRipperJob( words, addresses, -1, 1, (int)LinkFactory.LinkRequirements.none,
				(int)LinkFactory.LinkRequirements.none, mFilterManager, -1, -1 );
			job.setIsSearchJob( true );
			return job;
		}
	}
}
