/*
 * A top-most modal error dialog that hosts a DxThreadExceptionUserControl above a row with
 * Continue and Abort buttons, and passes its properties straight through to that control. Continue
 * closes with DialogResult.OK and Abort with DialogResult.Abort, while IsFatal removes Continue
 * from the layout. A FormClosing handler keeps the form open while the hosted control reports
 * entry errors. Disposing the form also disposes the current Screenshot image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpressContrib.Core.Interface;

namespace DevExpressContrib.Core.Ux {

	/// <summary>
	/// Thin wrapper whose public properties pass straight through to the embedded
	/// DxThreadExceptionUserControl.
	/// </summary>
	public class DxThreadExceptionDialog : XtraForm {
		/// <summary>
		/// Built in the constructor, not in InitializeComponent, and every pass-through property
		/// reads or writes this instance.
		/// </summary>
		private readonly DxThreadExceptionUserControl dxThreadExceptionUserControl;
		private SimpleButton abortButton;
		private LayoutControlItem abortLayoutItem;
		private EmptySpaceItem buttonEmptySpace;
		private IContainer components;
		private SimpleButton continueButton;
		private LayoutControlItem continueLayoutItem;
		private LayoutControl layoutControl;
		private LayoutControlGroup rootLayoutGroup;
		private LayoutControlGroup userControlLayoutGroup;

		/// <summary>
		/// servicesHelper is only handed to the hosted control; the form itself does not use it.
		/// </summary>
		public DxThreadExceptionDialog(IServicesHelper servicesHelper) {
			InitializeComponent();
			dxThreadExceptionUserControl = new DxThreadExceptionUserControl(servicesHelper);
			// Runs after InitializeComponent because userControlLayoutGroup does not exist until
			// then.
			userControlLayoutGroup.Add(new LayoutControlItem { Control = dxThreadExceptionUserControl, TextVisible = false });
		}

		public string DetailText {
			get { return dxThreadExceptionUserControl.DetailText; }
			set { dxThreadExceptionUserControl.DetailText = value; }
		}

		public string EmailInformationText {
			get { return dxThreadExceptionUserControl.EmailInformationText; }
			set { dxThreadExceptionUserControl.EmailInformationText = value; }
		}

		public string FromEmail {
			get { return dxThreadExceptionUserControl.FromEmail; }
			set { dxThreadExceptionUserControl.FromEmail = value; }
		}

		public string HowAffectedText {
			get { return dxThreadExceptionUserControl.HowAffectedText; }
			set { dxThreadExceptionUserControl.HowAffectedText = value; }
		}

		public bool IncludeScreenshotInEmail {
			get { return dxThreadExceptionUserControl.IncludeScreenshotInEmail; }
			set { dxThreadExceptionUserControl.IncludeScreenshotInEmail = value; }
		}

		/// <summary>
		/// Fatal hides the Continue button, leaving Abort as the only button result. Setting false
		/// makes Continue visible again.
		/// </summary>
		public bool IsFatal {
			// The fatal state is stored nowhere else, so it is read back from the Continue item's
			// layout visibility.
			get { return continueLayoutItem.Visibility == LayoutVisibility.Never; }
			set {
				if(value)
					continueLayoutItem.Visibility = LayoutVisibility.Never;
				else
					continueLayoutItem.Visibility = LayoutVisibility.Always;
			}
		}

		/// <summary>
		/// An image assigned here is disposed along with the dialog, so a caller should not use it
		/// after disposing the form.
		/// </summary>
		public Image Screenshot {
			get { return dxThreadExceptionUserControl.Screenshot; }
			set { dxThreadExceptionUserControl.Screenshot = value; }
		}

		public bool SendEmail {
			get { return dxThreadExceptionUserControl.SendEmail; }
			set { dxThreadExceptionUserControl.SendEmail = value; }
		}

		public bool ShowEmailControls {
			get { return dxThreadExceptionUserControl.ShowEmailControls; }
			set { dxThreadExceptionUserControl.ShowEmailControls = value; }
		}

		public string WhatHappenedText {
			get { return dxThreadExceptionUserControl.WhatHappenedText; }
			set { dxThreadExceptionUserControl.WhatHappenedText = value; }
		}

		public string WhatToDoText {
			get { return dxThreadExceptionUserControl.WhatToDoText; }
			set { dxThreadExceptionUserControl.WhatToDoText = value; }
		}

		/// <summary>
		/// This hides the base Dispose rather than overriding it. Dispose(bool) releases the
		/// screenshot as well, so calls through Form or IDisposable release it too.
		/// </summary>
		public new void Dispose() {
			// Screenshot reads through to the hosted control, so this releases the image that
			// control currently holds.
			if (Screenshot != null)
				Screenshot.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// Blocks every close, including Continue, Abort and the title-bar close button, while the
		/// embedded control reports invalid entries. The user has to correct them before the dialog
		/// can return a result.
		/// </summary>
		private void DxThreadExceptionDialog_FormClosing(object sender, FormClosingEventArgs e) {
			// With no errors the close goes ahead, and the dialog returns the result set by the
			// button that was clicked.
			if(!dxThreadExceptionUserControl.HasUxErrors)
				return;

			System.Media.SystemSounds.Exclamation.Play();
			e.Cancel = true;
		}

		/// <summary>
		/// Components and the screenshot are released only when disposing is true; otherwise only
		/// the base cleanup runs.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null)
				components.Dispose();
			if (disposing && Screenshot != null)
				Screenshot.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The group for the hosted control takes the top 602x467. The 33-high button row below it
		/// splits into a 378 spacer, 111 for Continue and 113 for Abort, and 378 + 111 + 113 = 602.
		/// </summary>
		private void InitializeComponent() {
			this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
			this.continueButton = new DevExpress.XtraEditors.SimpleButton();
			this.abortButton = new DevExpress.XtraEditors.SimpleButton();
			this.rootLayoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
			this.abortLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
			this.continueLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
			this.buttonEmptySpace = new DevExpress.XtraLayout.EmptySpaceItem();
			this.userControlLayoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
			((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
			this.layoutControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.rootLayoutGroup)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.abortLayoutItem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.continueLayoutItem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonEmptySpace)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.userControlLayoutGroup)).BeginInit();
			this.SuspendLayout();
			// 
			// layoutControl
			// 
			this.layoutControl.Appearance.DisabledLayoutGroupCaption.ForeColor = System.Drawing.SystemColors.GrayText;
			this.layoutControl.Appearance.DisabledLayoutGroupCaption.Options.UseForeColor = true;
			this.layoutControl.Appearance.DisabledLayoutItem.ForeColor = System.Drawing.SystemColors.GrayText;
			this.layoutControl.Appearance.DisabledLayoutItem.Options.UseForeColor = true;
			this.layoutControl.Controls.Add(this.continueButton);
			this.layoutControl.Controls.Add(this.abortButton);
			this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutControl.Location = new System.Drawing.Point(0, 0);
			this.layoutControl.Name = "layoutControl";
			this.layoutControl.Root = this.rootLayoutGroup;
			this.layoutControl.Size = new System.Drawing.Size(604, 502);
			this.layoutControl.TabIndex = 0;
			this.layoutControl.Text = "Layout Control";
			// 
			// continueButton
			// 
			this.continueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.continueButton.Location = new System.Drawing.Point(385, 474);
			this.continueButton.Name = "continueButton";
			this.continueButton.Size = new System.Drawing.Size(100, 22);
			this.continueButton.StyleController = this.layoutControl;
			this.continueButton.TabIndex = 6;
			this.continueButton.Text = "Continue";
			// 
			// abortButton
			// 
			this.abortButton.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.abortButton.Location = new System.Drawing.Point(496, 474);
			this.abortButton.Name = "abortButton";
			this.abortButton.Size = new System.Drawing.Size(102, 22);
			this.abortButton.StyleController = this.layoutControl;
			this.abortButton.TabIndex = 5;
			this.abortButton.Text = "Abort";
			// 
			// rootLayoutGroup
			// 
			this.rootLayoutGroup.CustomizationFormText = "Root Group";
            this.rootLayoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.abortLayoutItem,
            this.continueLayoutItem,
            this.buttonEmptySpace,
            this.userControlLayoutGroup});
			this.rootLayoutGroup.Location = new System.Drawing.Point(0, 0);
			this.rootLayoutGroup.Name = "rootLayoutGroup";
			this.rootLayoutGroup.Size = new System.Drawing.Size(604, 502);
			this.rootLayoutGroup.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
			this.rootLayoutGroup.Text = "Root Group";
			this.rootLayoutGroup.TextVisible = false;
			// 
			// abortLayoutItem
			// 
			this.abortLayoutItem.Control = this.abortButton;
			this.abortLayoutItem.CustomizationFormText = "Abort Button";
			this.abortLayoutItem.Location = new System.Drawing.Point(489, 467);
			this.abortLayoutItem.Name = "abortLayoutItem";
			this.abortLayoutItem.Size = new System.Drawing.Size(113, 33);
			this.abortLayoutItem.Text = "Abort Button";
			this.abortLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
			this.abortLayoutItem.TextSize = new System.Drawing.Size(0, 0);
			this.abortLayoutItem.TextToControlDistance = 0;
			this.abortLayoutItem.TextVisible = false;
			// 
			// continueLayoutItem
			// 
			this.continueLayoutItem.Control = this.continueButton;
			this.continueLayoutItem.CustomizationFormText = "Continue Button";
			this.continueLayoutItem.Location = new System.Drawing.Point(378, 467);
			this.continueLayoutItem.Name = "continueLayoutItem";
			this.continueLayoutItem.Size = new System.Drawing.Size(111, 33);
			this.continueLayoutItem.Text = "Continue Button";
			this.continueLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
			this.continueLayoutItem.TextSize = new System.Drawing.Size(0, 0);
			this.continueLayoutItem.TextToControlDistance = 0;
			this.continueLayoutItem.TextVisible = false;
			// 
			// buttonEmptySpace
			// 
			this.buttonEmptySpace.CustomizationFormText = "Button Spacer";
			this.buttonEmptySpace.Location = new System.Drawing.Point(0, 467);
			this.buttonEmptySpace.Name = "buttonEmptySpace";
			this.buttonEmptySpace.Size = new System.Drawing.Size(378, 33);
			this.buttonEmptySpace.Text = "Button Spacer";
			this.buttonEmptySpace.TextSize = new System.Drawing.Size(0, 0);
			// 
			// userControlLayoutGroup
			// 
			this.userControlLayoutGroup.CustomizationFormText = "Exception Information Group";
			this.userControlLayoutGroup.Location = new System.Drawing.Point(0, 0);
			this.userControlLayoutGroup.Name = "userControlLayoutGroup";
			this.userControlLayoutGroup.Size = new System.Drawing.Size(602, 467);
			this.userControlLayoutGroup.Text = "Exception Information Group";
			this.userControlLayoutGroup.TextVisible = false;
			// 
			// DxThreadExceptionDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(604, 502);
			this.Controls.Add(this.layoutControl);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DxThreadExceptionDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "{0} has encountered a problem";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DxThreadExceptionDialog_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
			this.layoutControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.rootLayoutGroup)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.abortLayoutItem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.continueLayoutItem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buttonEmptySpace)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.userControlLayoutGroup)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
