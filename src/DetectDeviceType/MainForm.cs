/*
 * A Windows Forms window that waits for a device connection through OpenNETCF RAPI and, on
 * request, reads the device's type details through DetectDeviceType and shows them in labels and a
 * text log. The detect button starts disabled and is enabled only by the connect handler, or after
 * a click that itself required it to be enabled. Each click builds a fresh DetectDeviceType from
 * the shared RAPI object and copies its properties into the controls and the log. A disconnect
 * disables the button, logs the change and calls Connect again, so the form goes back to waiting.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;

using OpenNETCF.Desktop.Communication;

namespace DetectDeviceType
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared by the constructor, both connection handlers and the click handler; Connect is
		/// called on it again after every disconnect.
		/// </summary>
		private OpenNETCF.Desktop.Communication.RAPI	rapi = null;
		/// <summary>
		/// Stays null until the first click made while a device is present, then is replaced on
		/// each such click.
		/// </summary>
		private	DetectDeviceType						ddt = null;


		private System.Windows.Forms.Panel			purposePanel;
		private System.Windows.Forms.GroupBox		deviceTypeGroupBox;
		private System.Windows.Forms.Label			cfVersionValue;
		private System.Windows.Forms.Label			sdfIsInstalledLabel;
		private System.Windows.Forms.CheckBox		cfIsInstalledCheckBox;
		private System.Windows.Forms.Label			cfIsInstalledLabel;
		private System.Windows.Forms.Label			cfVersionLabel;
		private System.Windows.Forms.Label			osVersionLabel;
		private System.Windows.Forms.Label			platformTypeLabel;
		private System.Windows.Forms.Label			processorTypeLabel;
		private System.Windows.Forms.Panel			deviceTypePanel;
		private System.Windows.Forms.Label			processorTypeValue;
		private System.Windows.Forms.Label			platformTypeValue;
		private System.Windows.Forms.Label			winCEVersionValue;
		private System.Windows.Forms.Panel			buttonPanel;
		private System.Windows.Forms.Button			detectDevicetypeButton;
		private System.Windows.Forms.Label			purpose;
		private System.Windows.Forms.Label			purposeLabel;
		private System.Windows.Forms.Label			instructionsLabel;
		private System.Windows.Forms.Panel			logPanel;
		private System.Windows.Forms.RichTextBox	log;
		private System.Windows.Forms.CheckBox		sdfIsInstalledCheckBox;
		private System.Windows.Forms.Label			processorArchValue;
		private System.Windows.Forms.Label			processorArchLabel;
		private System.Windows.Forms.Label			processorLevelValue;
		private System.Windows.Forms.Label			processorLevelLabel;
		private System.Windows.Forms.Label			instructionsLine1;
		private System.Windows.Forms.Label			instructionsLine4;
		private System.Windows.Forms.Label			instructionsLine3;
		private System.Windows.Forms.Label			instructionsLine2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public						MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Kept disabled until RAPIConnected sees a present device, so a click cannot start
			// before a connection is reported.
			this.detectDevicetypeButton.Enabled = false;
			this.log.Font = new System.Drawing.Font("Courier New", 9);
			

			this.rapi = new RAPI();
			// The handlers are attached before Connect is called, so connection events raised by
			// that call reach this form.
			this.rapi.RAPIConnected += new RAPIConnectedHandler(RAPIConnected);
			this.rapi.RAPIDisconnected += new RAPIConnectedHandler(RAPIDisconnected);
			this.log.AppendText("Waiting for connection...\n");
			

			// The connection is reported later through RAPIConnected rather than by this call;
			// RAPIDisconnected repeats the same call.
			this.rapi.Connect(false, -1);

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
			this.purpose = new System.Windows.Forms.Label();
			this.purposePanel = new System.Windows.Forms.Panel();
			this.instructionsLabel = new System.Windows.Forms.Label();
			this.purposeLabel = new System.Windows.Forms.Label();
			this.deviceTypeGroupBox = new System.Windows.Forms.GroupBox();
			this.processorLevelValue = new System.Windows.Forms.Label();
			this.processorLevelLabel = new System.Windows.Forms.Label();
			this.processorArchValue = new System.Windows.Forms.Label();
			this.processorArchLabel = new System.Windows.Forms.Label();
			this.processorTypeValue = new System.Windows.Forms.Label();
			this.platformTypeValue = new System.Windows.Forms.Label();
			this.winCEVersionValue = new System.Windows.Forms.Label();
			this.cfVersionValue = new System.Windows.Forms.Label();
			this.sdfIsInstalledLabel = new System.Windows.Forms.Label();
			this.sdfIsInstalledCheckBox = new System.Windows.Forms.CheckBox();
			this.cfIsInstalledCheckBox = new System.Windows.Forms.CheckBox();
			this.cfIsInstalledLabel = new System.Windows.Forms.Label();
			this.cfVersionLabel = new System.Windows.Forms.Label();
			this.osVersionLabel = new System.Windows.Forms.Label();
			this.platformTypeLabel = new System.Windows.Forms.Label();
			this.processorTypeLabel = new System.Windows.Forms.Label();
			this.deviceTypePanel = new System.Windows.Forms.Panel();
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.logPanel = new System.Windows.Forms.Panel();
			this.log = new System.Windows.Forms.RichTextBox();
			this.instructionsLine1 = new System.Windows.Forms.Label();
			this.instructionsLine4 = new System.Windows.Forms.Label();
			this.instructionsLine3 = new System.Windows.Forms.Label();
			this.instructionsLine2 = new System.Windows.Forms.Label();
			this.detectDevicetypeButton = new System.Windows.Forms.Button();
			this.purposePanel.SuspendLayout();
			this.deviceTypeGroupBox.SuspendLayout();
			this.deviceTypePanel.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			this.logPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// purpose
			// 
			this.purpose.Location = new System.Drawing.Point(80, 8);
			this.purpose.Name = "purpose";
			this.purpose.Size = new System.Drawing.Size(272, 64);
			this.purpose.TabIndex = 2;
			this.purpose.Text = "This program connects to your Windows CE (WinCE) device and attempts to determine" +
				" the device type and whether Microsoft Compact Framework (CF) and OpenNETCF Smar" +
				"t Device Framework (SDF) are installed.";
			// 
			// purposePanel
			// 
			this.purposePanel.Controls.Add(this.instructionsLine2);
			this.purposePanel.Controls.Add(this.instructionsLine3);
			this.purposePanel.Controls.Add(this.instructionsLine4);
			this.purposePanel.Controls.Add(this.instructionsLine1);
			this.purposePanel.Controls.Add(this.instructionsLabel);
			this.purposePanel.Controls.Add(this.purposeLabel);
			this.purposePanel.Controls.Add(this.purpose);
			this.purposePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.purposePanel.DockPadding.Bottom = 5;
			this.purposePanel.DockPadding.Left = 10;
			this.purposePanel.DockPadding.Right = 10;
			this.purposePanel.DockPadding.Top = 5;
			this.purposePanel.Location = new System.Drawing.Point(0, 0);
			this.purposePanel.Name = "purposePanel";
			this.purposePanel.Size = new System.Drawing.Size(392, 144);
			this.purposePanel.TabIndex = 10;
			// 
			// instructionsLabel
			// 
			this.instructionsLabel.Location = new System.Drawing.Point(8, 72);
			this.instructionsLabel.Name = "instructionsLabel";
			this.instructionsLabel.Size = new System.Drawing.Size(72, 23);
			this.instructionsLabel.TabIndex = 5;
			this.instructionsLabel.Text = "Insructions:";
			this.instructionsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// purposeLabel
			// 
			this.purposeLabel.Location = new System.Drawing.Point(8, 8);
			this.purposeLabel.Name = "purposeLabel";
			this.purposeLabel.Size = new System.Drawing.Size(72, 23);
			this.purposeLabel.TabIndex = 3;
			this.purposeLabel.Text = "Purpose:";
			this.purposeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// deviceTypeGroupBox
			// 
			this.deviceTypeGroupBox.Controls.Add(this.processorLevelValue);
			this.deviceTypeGroupBox.Controls.Add(this.processorLevelLabel);
			this.deviceTypeGroupBox.Controls.Add(this.processorArchValue);
			this.deviceTypeGroupBox.Controls.Add(this.processorArchLabel);
			this.deviceTypeGroupBox.Controls.Add(this.processorTypeValue);
			this.deviceTypeGroupBox.Controls.Add(this.platformTypeValue);
			this.deviceTypeGroupBox.Controls.Add(this.winCEVersionValue);
			this.deviceTypeGroupBox.Controls.Add(this.cfVersionValue);
			this.deviceTypeGroupBox.Controls.Add(this.sdfIsInstalledLabel);
			this.deviceTypeGroupBox.Controls.Add(this.sdfIsInstalledCheckBox);
			this.deviceTypeGroupBox.Controls.Add(this.cfIsInstalledCheckBox);
			this.deviceTypeGroupBox.Controls.Add(this.cfIsInstalledLabel);
			this.deviceTypeGroupBox.Controls.Add(this.cfVersionLabel);
			this.deviceTypeGroupBox.Controls.Add(this.osVersionLabel);
			this.deviceTypeGroupBox.Controls.Add(this.platformTypeLabel);
			this.deviceTypeGroupBox.Controls.Add(this.processorTypeLabel);
			this.deviceTypeGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.deviceTypeGroupBox.Location = new System.Drawing.Point(5, 5);
			this.deviceTypeGroupBox.Name = "deviceTypeGroupBox";
			this.deviceTypeGroupBox.Size = new System.Drawing.Size(382, 228);
			this.deviceTypeGroupBox.TabIndex = 12;
			this.deviceTypeGroupBox.TabStop = false;
			this.deviceTypeGroupBox.Text = "Device Type";
			// 
			// processorLevelValue
			// 
			this.processorLevelValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.processorLevelValue.Location = new System.Drawing.Point(140, 168);
			this.processorLevelValue.Name = "processorLevelValue";
			this.processorLevelValue.Size = new System.Drawing.Size(112, 23);
			this.processorLevelValue.TabIndex = 18;
			this.processorLevelValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// processorLevelLabel
			// 
			this.processorLevelLabel.Location = new System.Drawing.Point(16, 168);
			this.processorLevelLabel.Name = "processorLevelLabel";
			this.processorLevelLabel.Size = new System.Drawing.Size(122, 23);
			this.processorLevelLabel.TabIndex = 17;
			this.processorLevelLabel.Text = "Processor Level:";
			this.processorLevelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// processorArchValue
			// 
			this.processorArchValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.processorArchValue.Location = new System.Drawing.Point(140, 144);
			this.processorArchValue.Name = "processorArchValue";
			this.processorArchValue.Size = new System.Drawing.Size(112, 23);
			this.processorArchValue.TabIndex = 16;
			this.processorArchValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// processorArchLabel
			// 
			this.processorArchLabel.Location = new System.Drawing.Point(16, 144);
			this.processorArchLabel.Name = "processorArchLabel";
			this.processorArchLabel.Size = new System.Drawing.Size(122, 23);
			this.processorArchLabel.TabIndex = 15;
			this.processorArchLabel.Text = "Processor Architecture:";
			this.processorArchLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// processorTypeValue
			// 
			this.processorTypeValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.processorTypeValue.Location = new System.Drawing.Point(140, 192);
			this.processorTypeValue.Name = "processorTypeValue";
			this.processorTypeValue.Size = new System.Drawing.Size(112, 23);
			this.processorTypeValue.TabIndex = 14;
			this.processorTypeValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// platformTypeValue
			// 
			this.platformTypeValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.platformTypeValue.Location = new System.Drawing.Point(140, 120);
			this.platformTypeValue.Name = "platformTypeValue";
			this.platformTypeValue.Size = new System.Drawing.Size(112, 23);
			this.platformTypeValue.TabIndex = 13;
			this.platformTypeValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// winCEVersionValue
			// 
			this.winCEVersionValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.winCEVersionValue.Location = new System.Drawing.Point(140, 96);
			this.winCEVersionValue.Name = "winCEVersionValue";
			this.winCEVersionValue.Size = new System.Drawing.Size(112, 23);
			this.winCEVersionValue.TabIndex = 12;
			this.winCEVersionValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cfVersionValue
			// 
			this.cfVersionValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.cfVersionValue.Location = new System.Drawing.Point(140, 48);
			this.cfVersionValue.Name = "cfVersionValue";
			this.cfVersionValue.Size = new System.Drawing.Size(112, 23);
			this.cfVersionValue.TabIndex = 11;
			this.cfVersionValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sdfIsInstalledLabel
			// 
			this.sdfIsInstalledLabel.Location = new System.Drawing.Point(16, 72);
			this.sdfIsInstalledLabel.Name = "sdfIsInstalledLabel";
			this.sdfIsInstalledLabel.Size = new System.Drawing.Size(122, 23);
			this.sdfIsInstalledLabel.TabIndex = 10;
			this.sdfIsInstalledLabel.Text = "SDF is Installed:";
			this.sdfIsInstalledLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// sdfIsInstalledCheckBox
			// 
			this.sdfIsInstalledCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.sdfIsInstalledCheckBox.Location = new System.Drawing.Point(140, 71);
			this.sdfIsInstalledCheckBox.Name = "sdfIsInstalledCheckBox";
			this.sdfIsInstalledCheckBox.Size = new System.Drawing.Size(24, 24);
			this.sdfIsInstalledCheckBox.TabIndex = 9;
			// 
			// cfIsInstalledCheckBox
			// 
			this.cfIsInstalledCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.cfIsInstalledCheckBox.Location = new System.Drawing.Point(140, 23);
			this.cfIsInstalledCheckBox.Name = "cfIsInstalledCheckBox";
			this.cfIsInstalledCheckBox.Size = new System.Drawing.Size(24, 24);
			this.cfIsInstalledCheckBox.TabIndex = 8;
			// 
			// cfIsInstalledLabel
			// 
			this.cfIsInstalledLabel.Location = new System.Drawing.Point(16, 24);
			this.cfIsInstalledLabel.Name = "cfIsInstalledLabel";
			this.cfIsInstalledLabel.Size = new System.Drawing.Size(122, 23);
			this.cfIsInstalledLabel.TabIndex = 1;
			this.cfIsInstalledLabel.Text = "CF is Installed:";
			this.cfIsInstalledLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cfVersionLabel
			// 
			this.cfVersionLabel.Location = new System.Drawing.Point(16, 48);
			this.cfVersionLabel.Name = "cfVersionLabel";
			this.cfVersionLabel.Size = new System.Drawing.Size(122, 23);
			this.cfVersionLabel.TabIndex = 7;
			this.cfVersionLabel.Text = "CF Version:";
			this.cfVersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// osVersionLabel
			// 
			this.osVersionLabel.Location = new System.Drawing.Point(16, 96);
			this.osVersionLabel.Name = "osVersionLabel";
			this.osVersionLabel.Size = new System.Drawing.Size(122, 23);
			this.osVersionLabel.TabIndex = 6;
			this.osVersionLabel.Text = "WinCE Version:";
			this.osVersionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// platformTypeLabel
			// 
			this.platformTypeLabel.Location = new System.Drawing.Point(16, 120);
			this.platformTypeLabel.Name = "platformTypeLabel";
			this.platformTypeLabel.Size = new System.Drawing.Size(122, 23);
			this.platformTypeLabel.TabIndex = 5;
			this.platformTypeLabel.Text = "Platform Type:";
			this.platformTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// processorTypeLabel
			// 
			this.processorTypeLabel.Location = new System.Drawing.Point(16, 192);
			this.processorTypeLabel.Name = "processorTypeLabel";
			this.processorTypeLabel.Size = new System.Drawing.Size(122, 23);
			this.processorTypeLabel.TabIndex = 4;
			this.processorTypeLabel.Text = "Processor Type:";
			this.processorTypeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// deviceTypePanel
			// 
			this.deviceTypePanel.Controls.Add(this.deviceTypeGroupBox);
			this.deviceTypePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.deviceTypePanel.DockPadding.All = 5;
			this.deviceTypePanel.Location = new System.Drawing.Point(0, 186);
			this.deviceTypePanel.Name = "deviceTypePanel";
			this.deviceTypePanel.Size = new System.Drawing.Size(392, 238);
			this.deviceTypePanel.TabIndex = 13;
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.detectDevicetypeButton);
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.buttonPanel.DockPadding.Bottom = 5;
			this.buttonPanel.DockPadding.Left = 120;
			this.buttonPanel.DockPadding.Right = 120;
			this.buttonPanel.DockPadding.Top = 5;
			this.buttonPanel.Location = new System.Drawing.Point(0, 144);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(392, 42);
			this.buttonPanel.TabIndex = 14;
			// 
			// logPanel
			// 
			this.logPanel.Controls.Add(this.log);
			this.logPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logPanel.DockPadding.All = 5;
			this.logPanel.Location = new System.Drawing.Point(0, 424);
			this.logPanel.Name = "logPanel";
			this.logPanel.Size = new System.Drawing.Size(392, 174);
			this.logPanel.TabIndex = 15;
			// 
			// log
			// 
			this.log.Dock = System.Windows.Forms.DockStyle.Fill;
			this.log.Location = new System.Drawing.Point(5, 5);
			this.log.Name = "log";
			this.log.Size = new System.Drawing.Size(382, 164);
			this.log.TabIndex = 0;
			this.log.Text = "";
			// 
			// instructionsLine1
			// 
			this.instructionsLine1.Location = new System.Drawing.Point(80, 72);
			this.instructionsLine1.Name = "instructionsLine1";
			this.instructionsLine1.Size = new System.Drawing.Size(272, 16);
			this.instructionsLine1.TabIndex = 6;
			this.instructionsLine1.Text = "1) Connect your device to your PC via ActiveSync,";
			// 
			// instructionsLine4
			// 
			this.instructionsLine4.Location = new System.Drawing.Point(80, 120);
			this.instructionsLine4.Name = "instructionsLine4";
			this.instructionsLine4.Size = new System.Drawing.Size(272, 16);
			this.instructionsLine4.TabIndex = 7;
			this.instructionsLine4.Text = "4) Press the \"Detect Device Type\" button below:";
			// 
			// instructionsLine3
			// 
			this.instructionsLine3.Location = new System.Drawing.Point(80, 104);
			this.instructionsLine3.Name = "instructionsLine3";
			this.instructionsLine3.Size = new System.Drawing.Size(272, 16);
			this.instructionsLine3.TabIndex = 8;
			this.instructionsLine3.Text = "3) Wait for ActiveSync to connect,";
			// 
			// instructionsLine2
			// 
			this.instructionsLine2.Location = new System.Drawing.Point(80, 88);
			this.instructionsLine2.Name = "instructionsLine2";
			this.instructionsLine2.Size = new System.Drawing.Size(272, 16);
			this.instructionsLine2.TabIndex = 9;
			this.instructionsLine2.Text = "2) Turn it on,";
			// 
			// detectDevicetypeButton
			// 
			this.detectDevicetypeButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.detectDevicetypeButton.Location = new System.Drawing.Point(120, 5);
			this.detectDevicetypeButton.Name = "detectDevicetypeButton";
			this.detectDevicetypeButton.Size = new System.Drawing.Size(152, 32);
			this.detectDevicetypeButton.TabIndex = 0;
			this.detectDevicetypeButton.Text = "Detect Device Type";
			this.detectDevicetypeButton.Click += new System.EventHandler(this.detectDevicetypeButton_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 598);
			this.Controls.Add(this.logPanel);
			this.Controls.Add(this.deviceTypePanel);
			this.Controls.Add(this.buttonPanel);
			this.Controls.Add(this.purposePanel);
			this.Name = "MainForm";
			this.Text = "Detect PPC Device Type";
			this.purposePanel.ResumeLayout(false);
			this.deviceTypeGroupBox.ResumeLayout(false);
			this.deviceTypePanel.ResumeLayout(false);
			this.buttonPanel.ResumeLayout(false);
			this.logPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new MainForm());
		}


		/// <summary>
		/// Shows a modal OK box; the caller does not use the returned DialogResult.
		/// </summary>
		private DialogResult ConnectionError()
		{
			string message = "Your device does not appear to be connected.\nConnect your device to your PC using ActiveSync,\nwait until it is connected, then click the\n\"Detect Device Type\" button.";
			string title = "Device Not Connected";
			return MessageBox.Show(message, title, MessageBoxButtons.OK);
		}

		private void detectDevicetypeButton_Click(object sender, System.EventArgs e)
		{
			// Both branches below re-enable the button before returning.
			this.detectDevicetypeButton.Enabled = false;
			// if the device is not connected then tell user and return.
			if (!this.rapi.DevicePresent)
			{
				// No reads are attempted without a device; the button is re-enabled so the user
				// can retry after connecting.
				ConnectionError();
				this.detectDevicetypeButton.Enabled = true;
			}
			else
			{

				// A new instance on every click means the values shown reflect the device at click
				// time, not an earlier read.
				this.ddt = new DetectDeviceType(this.rapi);

				this.cfIsInstalledCheckBox.Checked = this.ddt.CompactFrameworkIsPresent;
				this.log.AppendText(" CF is Installed: " + this.ddt.CompactFrameworkIsPresent.ToString() + "\n");

				this.cfVersionValue.Text = this.ddt.CompactFrameworkVersion;
				this.log.AppendText("      CF Version: " + this.ddt.CompactFrameworkVersion + "\n");

				this.sdfIsInstalledCheckBox.Checked = this.ddt.SmartDeviceFrameworkIsPresent;
				this.log.AppendText("SDF is Installed: " + this.ddt.SmartDeviceFrameworkIsPresent.ToString() + "\n");

				// Shows OSVersion followed by the enum name in parentheses; for a ppc3 device the
				// text ends with " (ppc3)".
				this.winCEVersionValue.Text = this.ddt.OSVersion.ToString() + " (" + this.ddt.WinCEVersion.ToString() + ")";
				this.log.AppendText("   WinCE Version: " + this.ddt.OSVersion.ToString() + " (" + this.ddt.WinCEVersion.ToString() + ")\n");

				this.platformTypeValue.Text = this.ddt.Platform.ToString();
				this.log.AppendText("   Platform Type: " + this.ddt.Platform.ToString() + "\n");

				// On ppc3 the processor properties are never read, and all three fields show "N/A"
				// in both the labels and the log; every other version reads all three.
				if (this.ddt.WinCEVersion == DetectDeviceType.WinCEVersionEnum.ppc3)
				{
					this.processorArchValue.Text = "N/A";
					this.log.AppendText("  Processor Arch: N/A\n");
					
					this.processorLevelValue.Text = "N/A";
					this.log.AppendText(" Processor Level: N/A\n");
					
					this.processorTypeValue.Text = "N/A";
					this.log.AppendText("  Processor Type: N/A\n");
				}
				else
				{
					this.processorArchValue.Text = this.ddt.ProcessorArch.ToString();
					this.log.AppendText("  Processor Arch: " + this.ddt.ProcessorArch.ToString() + "\n");

					this.processorLevelValue.Text = this.ddt.ProcessorLevel.ToString();
					this.log.AppendText(" Processor Level: " + this.ddt.ProcessorLevel.ToString() + "\n");
					
					this.processorTypeValue.Text = this.ddt.Processor.ToString();
					this.log.AppendText("  Processor Type: " + this.ddt.Processor.ToString() + "\n");

				}
				this.log.AppendText("Done\n");


				// Re-enabled only after every field and log line has been written.
				this.detectDevicetypeButton.Enabled = true;
			}
		}


		private void RAPIConnected()
		{
			// The event is ignored unless RAPI reports a device present, in which case the button
			// stays disabled.
			if (rapi != null && rapi.DevicePresent) 
			{
				this.log.AppendText("Device Connected\n");
				this.detectDevicetypeButton.Enabled = true;
			}
		}

		private void RAPIDisconnected()
		{
			this.log.AppendText("Device Disconnected\n");
			// Disabling here blocks clicks until the next RAPIConnected, and the Connect call
			// restarts the same wait begun in the constructor.
			this.detectDevicetypeButton.Enabled = false;
			this.log.AppendText("Waiting for connection...\n");
			rapi.Connect(false, -1);
		}

	}
}
