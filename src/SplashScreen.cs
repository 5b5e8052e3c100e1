/*
 * Borderless splash form that starts loading on a background thread as soon as it is built and
 * shows the progress messages it receives. When loading completes it shows the downloads browse
 * form and hides itself; the abort picture stops the thread and exits the application.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Sims2Pack_Installer
{
	/// <summary>
	/// Summary description for SplashScreen.
	/// </summary>
	public class SplashScreen : System.Windows.Forms.Form
	{
		private ColorProgressBar.ColorProgressBar progressBarLoadingStatus;
		private System.Windows.Forms.PictureBox pictureBox1;		
		private System.Windows.Forms.Label labelLoadingStatus;
		private System.Windows.Forms.PictureBox pictureBoxAbort;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private DownloadsBrowseForm tForm;
		public System.Threading.Thread loader;
		
		public SplashScreen()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			MyInitialize();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SplashScreen));
			this.progressBarLoadingStatus = new ColorProgressBar.ColorProgressBar();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelLoadingStatus = new System.Windows.Forms.Label();
			this.pictureBoxAbort = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// progressBarLoadingStatus
			// 
			this.progressBarLoadingStatus.BarColor = System.Drawing.Color.FromArgb(((System.Byte)(55)), ((System.Byte)(142)), ((System.Byte)(164)));
			this.progressBarLoadingStatus.BorderColor = System.Drawing.Color.Black;
			this.progressBarLoadingStatus.FillStyle = ColorProgressBar.ColorProgressBar.FillStyles.SolidFill;
			this.progressBarLoadingStatus.Location = new System.Drawing.Point(179, 178);
			this.progressBarLoadingStatus.Maximum = 100;
			this.progressBarLoadingStatus.Minimum = 0;
			this.progressBarLoadingStatus.Name = "progressBarLoadingStatus";
			this.progressBarLoadingStatus.Size = new System.Drawing.Size(216, 40);
			this.progressBarLoadingStatus.Step = 1;
			this.progressBarLoadingStatus.TabIndex = 3;
			this.progressBarLoadingStatus.Value = 0;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.Image = (System.Drawing.Image)resources.GetObject("pictureBox1.Image");
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(584, 378);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 4;
			this.pictureBox1.TabStop = false;
			// 
			// labelLoadingStatus
			// 
			this.labelLoadingStatus.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.labelLoadingStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.labelLoadingStatus.Image = (System.Drawing.Image)resources.GetObject("labelLoadingStatus.Image");
			this.labelLoadingStatus.Location = new System.Drawing.Point(156, 216);
			this.labelLoadingStatus.Name = "labelLoadingStatus";
			this.labelLoadingStatus.Size = new System.Drawing.Size(272, 32);
			this.labelLoadingStatus.TabIndex = 1;
			this.labelLoadingStatus.Text = "labelLoadingStatus";
			this.labelLoadingStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxAbort
			// 
			this.pictureBoxAbort.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxAbort.Image = (System.Drawing.Image)resources.GetObject("pictureBoxAbort.Image");
			this.pictureBoxAbort.Location = new System.Drawing.Point(248, 272);
			this.pictureBoxAbort.Name = "pictureBoxAbort";
			this.pictureBoxAbort.Size = new System.Drawing.Size(79, 26);
			this.pictureBoxAbort.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBoxAbort.TabIndex = 5;
			this.pictureBoxAbort.TabStop = false;
			this.pictureBoxAbort.Click += new System.EventHandler(this.pictureBoxAbort_Click);
			this.pictureBoxAbort.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxAbort_MouseUp);
			this.pictureBoxAbort.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxAbort_MouseDown);
			// 
			// SplashScreen
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(587, 380);
			this.Controls.Add(this.pictureBoxAbort);
			this.Controls.Add(this.progressBarLoadingStatus);
			this.Controls.Add(this.labelLoadingStatus);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashScreen";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SplashScreen";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SplashScreen_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs on the loader thread; the config is loaded before PackageStore starts, and the two
		/// callbacks passed in are this form's handlers.
		/// </summary>
		public void StartLoading()
		{
			//load config, I sitll have to do it here because there are number of their values that has to be true
			Config.LoadConfig();
			PackageStore.Initialize(new LoadingCompleteEvent(OnLoadingComplete),
									new ProgressChangedEvent(OnProgressChanged), this);
		}
		
		private void MyInitialize()
		{
			// tForm is set before the thread starts, so OnLoadingComplete always has a form to
			// show.
			loader = new System.Threading.Thread(new System.Threading.ThreadStart(StartLoading));
			tForm = new DownloadsBrowseForm();
			tForm.splash = this;
			loader.Start();
		}

		public void OnLoadingComplete()
		{
			tForm.Show();
			this.Hide();
		}

		public void OnProgressChanged(string msg, int progress)
		{
			// Caps at the bar's Maximum of 100; DoEvents then lets the form repaint between calls.
			if (progress > 100) progress = 100;
			this.labelLoadingStatus.Text = msg;
			this.progressBarLoadingStatus.Value = progress;
			Application.DoEvents();
		}

		private void SplashScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing waits until the loader thread ends.
			loader.Join();
		}

		private void pictureBoxAbort_Click(object sender, System.EventArgs e)
		{
			// Join after Abort makes sure the thread has stopped before the application exits.
			loader.Abort();
			loader.Join();
			Application.Exit();
		}

		private void pictureBoxAbort_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Shifts the picture one pixel down and right while pressed; MouseUp moves it back.
			pictureBoxAbort.Top+=1;
			pictureBoxAbort.Left+=1;
		}

		private void pictureBoxAbort_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pictureBoxAbort.Top-=1;
			pictureBoxAbort.Left-=1;
		}


	}
}
