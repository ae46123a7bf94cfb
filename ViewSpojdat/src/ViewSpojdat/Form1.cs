/*
 * Loads a JDF batch from a chosen folder and shows, for one trip at a time, the days it runs on a
 * calendar grid. LoadData reads the version file, then the lines file into arrLines along with a
 * key-to-index map, then the trip file, whose bitmaps are attached to those lines and fitted to
 * each line's validity length, and finally a holiday flag table spanning every line's range. The
 * selection handler depends on arrLines, holidays and dtLowestFrom having been filled by LoadData.
 * The folder path is kept in the user's registry between runs.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.IO;

using ViewSpojdat;
using CalendarGrid;

namespace ViewSpojdat
{
	public class Form1 : Form
	{
		private Linka[] arrLines;
		private bool[] holidays;
		private System.Windows.Forms.Button btnJDFFldr;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDlg;
		private System.Windows.Forms.TextBox tbJDFFldr;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbFm;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbTo;
		private DateTime dtLowestFrom;
		private DateTime dtHighestTo;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ListBox lbPoznamky;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private CalendarGrid.CalendarGrid grid;
		private System.Windows.Forms.ListBox lstConns;
		private System.Windows.Forms.SplitContainer splitContainer2;
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The registry store can be unavailable; when the value is absent, the application's
			// base directory is used as the folder.
			if (Application.UserAppDataRegistry != null)
			{
				tbJDFFldr.Text = (string)Application.UserAppDataRegistry.GetValue("FldrJDF", AppDomain.CurrentDomain.BaseDirectory);
			}
			// Loading at construction opens the window with the last used folder's data, or with
			// an error box if that folder lacks the batch files.
			LoadData();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.tbJDFFldr = new System.Windows.Forms.TextBox();
			this.btnJDFFldr = new System.Windows.Forms.Button();
			this.folderBrowserDlg = new System.Windows.Forms.FolderBrowserDialog();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.tbTo = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbFm = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.grid = new global::CalendarGrid.CalendarGrid();
			this.lstConns = new System.Windows.Forms.ListBox();
			this.lbPoznamky = new System.Windows.Forms.ListBox();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbJDFFldr
			// 
			this.tbJDFFldr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbJDFFldr.Location = new System.Drawing.Point(16, 16);
			this.tbJDFFldr.Name = "tbJDFFldr";
			this.tbJDFFldr.ReadOnly = true;
			this.tbJDFFldr.Size = new System.Drawing.Size(776, 20);
			this.tbJDFFldr.TabIndex = 1;
			// 
			// btnJDFFldr
			// 
			this.btnJDFFldr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnJDFFldr.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnJDFFldr.Location = new System.Drawing.Point(800, 15);
			this.btnJDFFldr.Name = "btnJDFFldr";
			this.btnJDFFldr.Size = new System.Drawing.Size(24, 23);
			this.btnJDFFldr.TabIndex = 2;
			this.btnJDFFldr.Text = "...";
			this.btnJDFFldr.Click += new System.EventHandler(this.btnJDFFldr_Click);
			// 
			// folderBrowserDlg
			// 
			this.folderBrowserDlg.Description = "Adresár JDF dávky";
			this.folderBrowserDlg.ShowNewFolderButton = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.tbJDFFldr);
			this.groupBox1.Controls.Add(this.btnJDFFldr);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(840, 46);
			this.groupBox1.TabIndex = 5;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Cesta k JDF dávke";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.tbTo);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.tbFm);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox2.Location = new System.Drawing.Point(8, 60);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(840, 56);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Linka";
			// 
			// tbTo
			// 
			this.tbTo.Location = new System.Drawing.Point(392, 20);
			this.tbTo.Name = "tbTo";
			this.tbTo.ReadOnly = true;
			this.tbTo.Size = new System.Drawing.Size(100, 20);
			this.tbTo.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(272, 23);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "Koniec platnosti";
			// 
			// tbFm
			// 
			this.tbFm.Location = new System.Drawing.Point(136, 20);
			this.tbFm.Name = "tbFm";
			this.tbFm.ReadOnly = true;
			this.tbFm.Size = new System.Drawing.Size(100, 20);
			this.tbFm.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Začiatok platnosti";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.splitContainer2);
			this.panel2.Controls.Add(this.groupBox2);
			this.panel2.Controls.Add(this.groupBox1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(856, 686);
			this.panel2.TabIndex = 7;
			// 
			// splitContainer2
			// 
			this.splitContainer2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer2.Location = new System.Drawing.Point(8, 122);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.lbPoznamky);
			this.splitContainer2.Size = new System.Drawing.Size(840, 561);
			this.splitContainer2.SplitterDistance = 460;
			this.splitContainer2.TabIndex = 8;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.grid);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.lstConns);
			this.splitContainer1.Size = new System.Drawing.Size(840, 460);
			this.splitContainer1.SplitterDistance = 750;
			this.splitContainer1.TabIndex = 7;
			// 
			// grid
			// 
			this.grid.DateTimeFormatInfo = ((System.Globalization.DateTimeFormatInfo)(resources.GetObject("grid.DateTimeFormatInfo")));
			this.grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid.Location = new System.Drawing.Point(0, 0);
			this.grid.Name = "grid";
			this.grid.ShowWeeks = true;
			this.grid.Size = new System.Drawing.Size(750, 460);
			this.grid.TabIndex = 1;
			// 
			// lstConns
			// 
			this.lstConns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstConns.Location = new System.Drawing.Point(0, 0);
			this.lstConns.Name = "lstConns";
			this.lstConns.Size = new System.Drawing.Size(86, 459);
			this.lstConns.TabIndex = 2;
			this.lstConns.SelectedIndexChanged += new System.EventHandler(this.lstConns_SelectedIndexChanged);
			// 
			// lbPoznamky
			// 
			this.lbPoznamky.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbPoznamky.Location = new System.Drawing.Point(0, 0);
			this.lbPoznamky.Name = "lbPoznamky";
			this.lbPoznamky.Size = new System.Drawing.Size(840, 95);
			this.lbPoznamky.TabIndex = 9;
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter2.Location = new System.Drawing.Point(0, 683);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(856, 3);
			this.splitter2.TabIndex = 10;
			this.splitter2.TabStop = false;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(856, 686);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.panel2);
			this.Name = "Form1";
			this.Text = "Zobrazenie premávania zo súboru SpojDat";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (Application.UserAppDataRegistry != null)
			{
				Application.UserAppDataRegistry.SetValue("FldrJDF", tbJDFFldr.Text);
			}
		}

		static void MsgBoxErr(string s)
		{
			MessageBox.Show(s, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Stop);
		}

		private void LoadData()
		{
			#region Verzia
			StreamReader reader = null;
			string sLine;
			string verze;
			try
			{
				// The version read here decides how many fields the lines and trip files must
				// have, and whether the key gets a suffix.
				reader = new StreamReader(Path.Combine(tbJDFFldr.Text, "VerzeJDF.txt"));
				sLine = reader.ReadToEnd().Trim();
				const int cnt = 1;
				string[] args_s = new string[cnt];
				int argc = JDFUtils.ParseJDFString(sLine, out args_s);
				if (argc < cnt)
				{
					MsgBoxErr("Chyba: Nesprávny formát súboru VerzeJDF.txt!");
					return;
				}
				verze = args_s[0];
			}
			catch (Exception ex)
			{
				MsgBoxErr(ex.Message);
				return;
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
			#endregion

			#region Linky
			try
			{
				// First load the lines
				reader = new StreamReader(Path.Combine(tbJDFFldr.Text, "Linky.txt"), Encoding.GetEncoding(1250));
			}
			catch (Exception ex)
			{
				MsgBoxErr(ex.Message);
				return;
			}

			// Reset before parsing, so a failed parse leaves arrLines null instead of keeping the
			// previous batch's lines.
			arrLines = null;
			// The trips of the last batch go with its lines, so they are no longer listed.
			lstConns.Items.Clear();
			// Maps strNr + strNrX to the line's position in arrLines; a duplicate key makes Add
			// throw, which aborts loading through the catch below.
			Hashtable map = new Hashtable();
			// These start as extremes so the first line sets both bounds; lines valid on days 1 to
			// 90 and 40 to 180 give 1 and 180.
			dtLowestFrom = DateTime.MaxValue;
			dtHighestTo  = DateTime.MinValue;
			try
			{
				ArrayList list = new ArrayList();
				while ((sLine = reader.ReadLine()) != null)
				{
					string[] args;
					int cnt = JDFUtils.ParseJDFString(sLine, out args);
					// Version 1.9x lines need 12 fields, the 12th being the suffix; every other
					// version needs exactly 10.
					if (verze != ViewSpojdat.JDFUtils.JDFVERZIA_19X && cnt != 10)
						throw new Exception("Nesprávny formát súboru linky.txt (Očakávaných 10 položiek)!");
					if (verze == ViewSpojdat.JDFUtils.JDFVERZIA_19X && cnt != 12)
						throw new Exception("Chyba: Nesprávny formát súboru (Očakávaných 12 položiek)!");
					Linka lineItem = new Linka();
					lineItem.strNr = args[0]; // 1
					if (verze == ViewSpojdat.JDFUtils.JDFVERZIA_19X)
						lineItem.strNrX = args[11];
					// Fields 9 and 10 hold the validity dates in DDMMYYYY form.
					lineItem.ValidFrom = JDFUtils.GetDateFromStr(args[8]); // 9
					if (dtLowestFrom == DateTime.MinValue || lineItem.ValidFrom < dtLowestFrom)
						dtLowestFrom = lineItem.ValidFrom;
					lineItem.ValidTo = JDFUtils.GetDateFromStr(args[9]); // 10
					if (dtHighestTo == DateTime.MinValue || lineItem.ValidTo > dtHighestTo)
						dtHighestTo = lineItem.ValidTo;
					map.Add(lineItem.strNr + lineItem.strNrX, list.Count);
					list.Add(lineItem);
				}
				arrLines = new Linka[list.Count];
				list.CopyTo(arrLines);
			}
			catch (Exception ex)
			{
				MsgBoxErr(ex.Message);
				return;
			}
			finally
			{
				// close file
				reader.Close();
			}
			#endregion

			#region spojdat.txt
			try
			{
				// Now load the Bitmap
				reader = new StreamReader(Path.Combine(tbJDFFldr.Text, "spojdat.txt"), Encoding.GetEncoding(1250));
			}
			catch (Exception ex)
			{
				MsgBoxErr(ex.Message);
				return;
			}
			string strError = "";
			try
			{
				strError = "";
				while ((sLine = reader.ReadLine()) != null)
				{
					string[] args;
					int cnt = JDFUtils.ParseJDFString(sLine, out args);
					if (verze != ViewSpojdat.JDFUtils.JDFVERZIA_19X && cnt != 3)
						throw new Exception("Nesprávny formát súboru. (Očakávané 3 položky.)");
					if (verze == ViewSpojdat.JDFUtils.JDFVERZIA_19X && cnt != 4)
						throw new Exception("Nesprávny formát súboru. (Očakávané 4 položky.)");
					// Built like the map key, with field 4 appended for 1.9x, so a trip finds its
					// line only when both number and suffix match.
					string sLineKey = args[0];
					if (verze == ViewSpojdat.JDFUtils.JDFVERZIA_19X)
						sLineKey += args[3];
					if (map.ContainsKey(sLineKey))
					{
						int nLineIndex = (int)map[sLineKey];
						Spoj inst = new Spoj();
						inst.strConNr = args[1]; // 2
						arrLines[nLineIndex].cons.Add(inst);
						int cur = arrLines[nLineIndex].cons.Count - 1;
						if (cur > -1)
						{
							// One flag per day, inclusive: a line valid from the 1st to the 31st
							// of a month needs 30 + 1 = 31 flags.
							int target_count = (arrLines[nLineIndex].ValidTo - arrLines[nLineIndex].ValidFrom).Days + 1;
							arrLines[nLineIndex].cons[cur].con_bitmap = new Bitmapa(args[2]); // 3
							// Bitmaps are forced to exactly target_count flags so the selection
							// handler can index them by day; a 28-flag bitmap for 31 days gets
							// three false flags, and a 33-flag one loses its last two.
							if (arrLines[nLineIndex].cons[cur].con_bitmap.Count < target_count)
							{
								strError += "Dĺžka bitmapy < obdobie platnosti linky (" + args[0] + "/" + args[1] + ")\n";
								while (arrLines[nLineIndex].cons[cur].con_bitmap.Count < target_count)
									arrLines[nLineIndex].cons[cur].con_bitmap.Add(false);
							}
							else if (arrLines[nLineIndex].cons[cur].con_bitmap.Count > target_count)
							{
								strError += "Obdobie platnosti linky < dĺžka bitmapy (" + args[0] + ":" + args[1] + ")\n";
								while (arrLines[nLineIndex].cons[cur].con_bitmap.Count > target_count)
									arrLines[nLineIndex].cons[cur].con_bitmap.RemoveLast();
							}
						}
						else
						{
							strError += "Nenájdený spoj " + sLineKey + "/" + args[1] + ".\n";
						}
					}
					else
					{
						strError += "Nenájdená linka " + sLineKey + ".\n";
					}
				}
				// All mismatches are gathered and shown in one warning after the whole file is
				// read.
				if (strError.Length > 0)
					MessageBox.Show(strError, "Upozornenie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (Exception ex)
			{
				MsgBoxErr(ex.Message);
				return;
			}
			finally
			{
				// close file
				reader.Close();
			}
			#endregion

			// Get Holidays
			int lenCal = (dtHighestTo - dtLowestFrom).Days+1;
			// One flag per day from dtLowestFrom to dtHighestTo inclusive, where index 0 is
			// dtLowestFrom. A batch without lines has no days.
			holidays = new bool[Math.Max(lenCal, 0)];
			// Each returned date is marked by its day offset from dtLowestFrom; a date five days
			// after it sets holidays[5].
			foreach (DateTime dt in GalsaRa.Utils.DajSviatky(dtLowestFrom, dtHighestTo, false, true))
			{
				TimeSpan ts = dt - dtLowestFrom;
				holidays[ts.Days] = true;
			}

			lstConns.SuspendLayout();
			foreach (Linka linka in arrLines)
				foreach (Spoj spoj in linka.cons)
					lstConns.Items.Add(linka.strNr + "/" + spoj.strConNr);
			lstConns.ResumeLayout(false);

			// Selecting the first item raises SelectedIndexChanged, which draws that trip's
			// calendar at once.
			if (lstConns.Items.Count > 0)
				lstConns.SelectedIndex = 0;
		}

		private void btnJDFFldr_Click(object sender, System.EventArgs e)
		{
			if (folderBrowserDlg.ShowDialog() == DialogResult.OK)
			{
				tbJDFFldr.Text = folderBrowserDlg.SelectedPath;
				LoadData();
			}
		}

		/// <summary>
		/// Returns true when the fourth character is 7, 8 or 9; null or shorter strings give false.
		/// The selection handler uses it to leave such lines without holiday flags.
		/// </summary>
		static bool IsMALLine(string sLine)
		{
			if (sLine == null || sLine.Length < 4)
				return false;
			return sLine[3] == '7' || sLine[3] == '8' || sLine[3] == '9';
		}

		private bool IsHoliday(DateTime dt)
		{
			// Dates outside the loaded range, and any date before data is loaded, count as no
			// holiday.
			if (holidays == null || dt < dtLowestFrom || dt > dtHighestTo)
				return false;
			int ts = (dt - dtLowestFrom).Days;
			if (ts < 0 || ts >= holidays.Length)
				return false;
			return holidays[ts];
		}

		private void lstConns_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (lstConns.SelectedIndex < 0) return;

			string strItem = lstConns.SelectedItem.ToString();
			// A number containing '/' splits into more than two parts, and the selection is then
			// ignored.
			string[] args = strItem.Split(new char[] {'/'});
			if (args.Length != 2) return;

			// Clearing first keeps the previous trip's days off the grid, since items are only
			// appended below.
			grid.Clear();
			string strLineNr = args[0];
			string strConNr = args[1];

			// Lines are matched on strNr alone, so every line sharing that number is visited,
			// whatever its strNrX.
			foreach (Linka linka in arrLines)
			{
				if (linka.strNr == strLineNr)
				{
					this.groupBox2.Text = "Linka: " + strLineNr;
					tbFm.Text = linka.ValidFrom.ToShortDateString();
					tbTo.Text = linka.ValidTo.ToShortDateString();
					foreach (Spoj con in linka.cons)
					{
						if (con.strConNr == strConNr)
						{
							List<System.DateTime> arrHolidays = new List<DateTime>();
							List<System.DateTime> arrDates = new List<DateTime>();
							DateTime dt = linka.ValidFrom;
							int idx = 0;
							// Walks every day of the line's validity; idx is the bitmap position
							// and stays in range because LoadData fitted each bitmap to this day
							// count.
							while (dt <= linka.ValidTo)
							{
								// Converts the line-relative day to a holidays index: if the line
								// starts 10 days after dtLowestFrom, idx 3 reads holidays[13].
								int distDays = idx + (linka.ValidFrom - dtLowestFrom).Days; 
								bool bHoliday = !IsMALLine(linka.strNr) && holidays[distDays];
								if (bHoliday)
									arrHolidays.Add(dt);
								if (con.con_bitmap[idx])
									arrDates.Add(dt);

								dt = dt.AddDays(1);
								idx ++;
							}

							// The notes text is built from the holiday dates over the line's
							// validity and the running days, and is shown as the single item of
							// lbPoznamky.
							SortedSet.SortedSet<DateTime> holidaySet = new SortedSet.SortedSet<System.DateTime>(GalsaRa.Utils.DajSviatky(linka.ValidFrom, linka.ValidTo, false, false));
							SortedSet.SortedSet<DateTime> dateSet = new SortedSet.SortedSet<System.DateTime>(arrDates);
							this.lbPoznamky.Items.Clear();
							this.lbPoznamky.Items.Add(GalsaRa.GalsaRa.GetCompoundText(linka.ValidFrom, linka.ValidTo, holidaySet, dateSet, true, false));

							DateTime dtCalValidFrom = linka.ValidFrom;
							// One grid item per day from ValidFrom: green-yellow where the trip
							// runs, white otherwise, and bold on days flagged in the batch-wide
							// holiday table.
							for (int i = 0; i < con.con_bitmap.Count; i++)
							{
								CalendarGridItem item = new CalendarGridItem(dtCalValidFrom);
								item.BackColor = (con.con_bitmap[i]) ? Color.GreenYellow : Color.White;
								item.ForeColor = (con.con_bitmap[i]) ? Color.Black : Color.Black;
								item.Bold = IsHoliday(dtCalValidFrom);
								grid.AddCalendarItem(item);
								dtCalValidFrom = dtCalValidFrom.AddDays(1);
							}
						}
					}
				}
			}
			grid.LoadCalendar();
		}
	}
}
