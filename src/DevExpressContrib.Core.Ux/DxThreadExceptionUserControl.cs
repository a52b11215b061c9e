/*
 * A WinForms exception-report panel built on DevExpress layout controls, with three tabs: General
 * holds the what happened, how it affects you and what to do texts plus an email group, Details
 * holds a read-only memo, and Screenshot holds a picture. Each public property reads or writes its
 * DevExpress control directly, so the control itself holds all the state. The constructor must
 * build the control tree before anything touches a field, then attach the email rule to the From
 * email box, which HasUxErrors later reports on.
 */
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpressContrib.Core.Interface;

namespace DevExpressContrib.Core.Ux {
    /// <summary>
    /// Callers configure it only through the properties below, after construction.
    /// </summary>
    public class DxThreadExceptionUserControl : DevExpress.XtraEditors.XtraUserControl {
        #region UI Controls

        /// <summary>
        /// Created first in InitializeComponent and passed to the validation provider's
        /// constructor, which ties the provider's lifetime to this container.
        /// </summary>
        private IContainer components;
        private DevExpress.XtraLayout.LayoutControlItem detailsLayoutItem;
        private DevExpress.XtraLayout.LayoutControlGroup detailsLayoutTab;
        private DevExpress.XtraEditors.MemoEdit detailsMemo;
        /// <summary>
        /// Its only rule is the email rule set in the constructor, so in practice only the From
        /// email box can be reported invalid.
        /// </summary>
        private DevExpress.XtraEditors.DXErrorProvider.DXValidationProvider dxValidationProvider;
        private DevExpress.XtraEditors.LabelControl emailInformationLabel;
        private DevExpress.XtraLayout.LayoutControlItem emailInformationLayoutItem;
        /// <summary>
        /// Holds the email information label, the separator line, both check boxes and the From
        /// email box, so ShowEmailControls shows or hides them together.
        /// </summary>
        private DevExpress.XtraLayout.LayoutControlGroup emailLayoutControlGroup;
        private DevExpress.XtraLayout.LayoutControlItem fromEmailLayoutItem;
        private DevExpress.XtraEditors.TextEdit fromEmailTextEdit;
        private DevExpress.XtraLayout.LayoutControlGroup generalLayoutTab;
        private DevExpress.XtraEditors.LabelControl howAffectedLabel;
        private DevExpress.XtraLayout.LayoutControlItem howDoesThisAffectYouLayoutItem;
        /// <summary>
        /// Starts checked because the designer sets its EditValue to true.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit includeScreenshotInEmailCheckBox;
        private DevExpress.XtraLayout.LayoutControlItem includeScreenshotInEmailLayoutItem;
        /// <summary>
        /// Shows no text: LineVisible makes it draw a horizontal rule between the email information
        /// label and the check box row.
        /// </summary>
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraLayout.LayoutControl layoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlGroup rootLayoutGroup;
        private DevExpress.XtraLayout.LayoutControlGroup screenshotLayoutTab;
        private DevExpress.XtraEditors.PictureEdit screenshotPicture;
        /// <summary>
        /// Starts checked because the designer sets its EditValue to true.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit sendEmailCheckBox;
        private DevExpress.XtraLayout.LayoutControlItem sendEmailLayoutItem;
        /// <summary>
        /// Its tab order is General, Details, Screenshot, so index 0 is General.
        /// </summary>
        private DevExpress.XtraLayout.TabbedControlGroup tabbedGroup;
        private DevExpress.XtraLayout.LayoutControlItem whatCanYouDoAboutItLayoutItem;
        private DevExpress.XtraEditors.LabelControl whatHappenedLabel;
        private DevExpress.XtraLayout.LayoutControlItem whatHappenedLayoutItem;
        private DevExpress.XtraEditors.LabelControl whatToDoLabel;

        #endregion

        /// <summary>
        /// The servicesHelper is handed straight to the email rule on the From email box.
        /// </summary>
        public DxThreadExceptionUserControl(IServicesHelper servicesHelper) {
            InitializeComponent();
            // Always opens on the General tab, whatever tab was selected at design time.
            tabbedGroup.SelectedTabPageIndex = 0;
            // This must follow InitializeComponent, because both the provider and the text edit
            // are null until that call creates them.
            dxValidationProvider.SetValidationRule(fromEmailTextEdit, new EmailValidationRule(servicesHelper));
        }

        /// <summary>
        /// The memo is read-only, with word wrap off and both scroll bars, so long stack lines stay
        /// on one line.
        /// </summary>
        public string DetailText {
            get { return detailsMemo.Text; }
            set { detailsMemo.Text = value; }
        }

        /// <summary>
        /// The label wraps and grows downward, and its layout item keeps a minimum height of 40.
        /// </summary>
        public string EmailInformationText {
            get { return emailInformationLabel.Text; }
            set { emailInformationLabel.Text = value; }
        }

        public string FromEmail {
            get { return fromEmailTextEdit.Text; }
            set { fromEmailTextEdit.Text = value; }
        }

        /// <summary>
        /// Validation mode is Manual, so this reflects only the last validation run on the
        /// provider. Before any run it is false.
        /// </summary>
        public bool HasUxErrors {
            // For example, if the last run flagged the From email box, Count is 1 and this returns
            // true.
            get { return dxValidationProvider.GetInvalidControls().Count > 0; }
        }

        /// <summary>
        /// The label wraps, grows downward and never shrinks below 70 pixels tall.
        /// </summary>
        public string HowAffectedText {
            get { return howAffectedLabel.Text; }
            set { howAffectedLabel.Text = value; }
        }

        /// <summary>
        /// Determines if the screenshot will be included in the email.
        /// </summary>
        public bool IncludeScreenshotInEmail {
            // Reads the live check state, so a user's click shows up here without any extra sync.
            get { return includeScreenshotInEmailCheckBox.Checked; }
            set {
                includeScreenshotInEmailCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// Shown squeezed to fit and pinned to the top left.
        /// </summary>
        public Image Screenshot {
            get { return screenshotPicture.Image; }
            set { screenshotPicture.Image = value; }
        }

        /// <summary>
        /// Determines if the send email is selected.
        /// </summary>
        public bool SendEmail {
            get { return sendEmailCheckBox.Checked; }
            set {
                sendEmailCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// The setter writes Visibility, but the getter reads Visible, which is the group's current
        /// shown state rather than the last value set. Never hides the whole email group and lets
        /// the layout reclaim its space.
        /// </summary>
        public bool ShowEmailControls {
            // While the control is not yet on screen, Visible can be false even after setting this
            // to true.
            get { return emailLayoutControlGroup.Visible; }
            set {
                emailLayoutControlGroup.Visibility =
                    value
                    ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always
                    : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            }
        }

        /// <summary>
        /// The label wraps, grows downward and never shrinks below 50 pixels tall.
        /// </summary>
        public string WhatHappenedText {
            get { return whatHappenedLabel.Text; }
            set { whatHappenedLabel.Text = value; }
        }

        /// <summary>
        /// The label wraps, grows downward and never shrinks below 70 pixels tall.
        /// </summary>
        public string WhatToDoText {
            get { return whatToDoLabel.Text; }
            set { whatToDoLabel.Text = value; }
        }

        /// <summary>
        /// The components container owns dxValidationProvider, since it was created with that
        /// container, so disposing it releases the provider too.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components is null only if construction failed before InitializeComponent assigned
            // it, and it is skipped on the finalizer path where disposing is false.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // Runs last so the base class can release the child controls, including the layout
            // control, after the container is gone.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Everything is wrapped in BeginInit/SuspendLayout and EndInit/ResumeLayout, so the layout
        /// is computed once after all properties are set.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            layoutControl = new DevExpress.XtraLayout.LayoutControl();
            includeScreenshotInEmailCheckBox = new DevExpress.XtraEditors.CheckEdit();
            whatHappenedLabel = new DevExpress.XtraEditors.LabelControl();
            howAffectedLabel = new DevExpress.XtraEditors.LabelControl();
            whatToDoLabel = new DevExpress.XtraEditors.LabelControl();
            fromEmailTextEdit = new DevExpress.XtraEditors.TextEdit();
            sendEmailCheckBox = new DevExpress.XtraEditors.CheckEdit();
            screenshotPicture = new DevExpress.XtraEditors.PictureEdit();
            detailsMemo = new DevExpress.XtraEditors.MemoEdit();
            emailInformationLabel = new DevExpress.XtraEditors.LabelControl();
            rootLayoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            tabbedGroup = new DevExpress.XtraLayout.TabbedControlGroup();
            generalLayoutTab = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            whatCanYouDoAboutItLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            emailLayoutControlGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            fromEmailLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            sendEmailLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            includeScreenshotInEmailLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            emailInformationLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            howDoesThisAffectYouLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            whatHappenedLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            detailsLayoutTab = new DevExpress.XtraLayout.LayoutControlGroup();
            detailsLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            screenshotLayoutTab = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            dxValidationProvider = new DevExpress.XtraEditors.DXErrorProvider.DXValidationProvider(this.components);
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(layoutControl)).BeginInit();
            layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(includeScreenshotInEmailCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(fromEmailTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sendEmailCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(screenshotPicture.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(detailsMemo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(rootLayoutGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(tabbedGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(generalLayoutTab)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(whatCanYouDoAboutItLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emailLayoutControlGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(fromEmailLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(sendEmailLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(includeScreenshotInEmailLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emailInformationLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(howDoesThisAffectYouLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(whatHappenedLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(detailsLayoutTab)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(detailsLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(screenshotLayoutTab)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dxValidationProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            //
            // layoutControl
            //
            this.layoutControl.Appearance.DisabledLayoutGroupCaption.ForeColor = System.Drawing.SystemColors.GrayText;
            this.layoutControl.Appearance.DisabledLayoutGroupCaption.Options.UseForeColor = true;
            this.layoutControl.Appearance.DisabledLayoutItem.ForeColor = System.Drawing.SystemColors.GrayText;
            this.layoutControl.Appearance.DisabledLayoutItem.Options.UseForeColor = true;
            this.layoutControl.Controls.Add(this.labelControl1);
            this.layoutControl.Controls.Add(this.includeScreenshotInEmailCheckBox);
            this.layoutControl.Controls.Add(this.whatHappenedLabel);
            this.layoutControl.Controls.Add(this.howAffectedLabel);
            this.layoutControl.Controls.Add(this.whatToDoLabel);
            this.layoutControl.Controls.Add(this.fromEmailTextEdit);
            this.layoutControl.Controls.Add(this.sendEmailCheckBox);
            this.layoutControl.Controls.Add(this.screenshotPicture);
            this.layoutControl.Controls.Add(this.detailsMemo);
            this.layoutControl.Controls.Add(this.emailInformationLabel);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl.Location = new System.Drawing.Point(0, 0);
            this.layoutControl.Name = "layoutControl";
            this.layoutControl.Root = this.rootLayoutGroup;
            this.layoutControl.Size = new System.Drawing.Size(576, 449);
            this.layoutControl.TabIndex = 0;
            this.layoutControl.Text = "layoutControl1";
            //
            // includeScreenshotInEmailCheckBox
            //
            this.includeScreenshotInEmailCheckBox.AutoSizeInLayoutControl = true;
            this.includeScreenshotInEmailCheckBox.EditValue = true;
            this.includeScreenshotInEmailCheckBox.Location = new System.Drawing.Point(107, 405);
            this.includeScreenshotInEmailCheckBox.Name = "includeScreenshotInEmailCheckBox";
            this.includeScreenshotInEmailCheckBox.Properties.Caption = "Include screenshot in email";
            this.includeScreenshotInEmailCheckBox.Size = new System.Drawing.Size(152, 19);
            this.includeScreenshotInEmailCheckBox.StyleController = this.layoutControl;
            this.includeScreenshotInEmailCheckBox.TabIndex = 12;
            //
            // whatHappenedLabel
            //
            this.whatHappenedLabel.Appearance.Options.UseTextOptions = true;
            this.whatHappenedLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.whatHappenedLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.whatHappenedLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.whatHappenedLabel.Location = new System.Drawing.Point(19, 59);
            this.whatHappenedLabel.MinimumSize = new System.Drawing.Size(0, 50);
            this.whatHappenedLabel.Name = "whatHappenedLabel";
            this.whatHappenedLabel.Size = new System.Drawing.Size(536, 50);
            this.whatHappenedLabel.StyleController = this.layoutControl;
            this.whatHappenedLabel.TabIndex = 11;
            this.whatHappenedLabel.Text = "What happened?";
            //
            // howAffectedLabel
            //
            this.howAffectedLabel.Appearance.Options.UseTextOptions = true;
            this.howAffectedLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.howAffectedLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.howAffectedLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.howAffectedLabel.Location = new System.Drawing.Point(19, 144);
            this.howAffectedLabel.MinimumSize = new System.Drawing.Size(0, 70);
            this.howAffectedLabel.Name = "howAffectedLabel";
            this.howAffectedLabel.Size = new System.Drawing.Size(536, 70);
            this.howAffectedLabel.StyleController = this.layoutControl;
            this.howAffectedLabel.TabIndex = 10;
            this.howAffectedLabel.Text = "How does this affect you?";
            //
            // whatToDoLabel
            //
            this.whatToDoLabel.Appearance.Options.UseTextOptions = true;
            this.whatToDoLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.whatToDoLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.whatToDoLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.whatToDoLabel.Location = new System.Drawing.Point(19, 249);
            this.whatToDoLabel.MinimumSize = new System.Drawing.Size(0, 70);
            this.whatToDoLabel.Name = "whatToDoLabel";
            this.whatToDoLabel.Size = new System.Drawing.Size(536, 70);
            this.whatToDoLabel.StyleController = this.layoutControl;
            this.whatToDoLabel.TabIndex = 9;
            this.whatToDoLabel.Text = "What can you do about it?";
            //
            // fromEmailTextEdit
            //
            this.fromEmailTextEdit.Location = new System.Drawing.Point(326, 405);
            this.fromEmailTextEdit.Name = "fromEmailTextEdit";
            this.fromEmailTextEdit.Size = new System.Drawing.Size(226, 20);
            this.fromEmailTextEdit.StyleController = this.layoutControl;
            this.fromEmailTextEdit.TabIndex = 14;
            //
            // sendEmailCheckBox
            //
            this.sendEmailCheckBox.AutoSizeInLayoutControl = true;
            this.sendEmailCheckBox.EditValue = true;
            this.sendEmailCheckBox.Location = new System.Drawing.Point(22, 405);
            this.sendEmailCheckBox.Name = "sendEmailCheckBox";
            this.sendEmailCheckBox.Properties.Caption = "Send email";
            this.sendEmailCheckBox.Size = new System.Drawing.Size(74, 19);
            this.sendEmailCheckBox.StyleController = this.layoutControl;
            this.sendEmailCheckBox.TabIndex = 13;
            //
            // screenshotPicture
            //
            this.screenshotPicture.Location = new System.Drawing.Point(16, 38);
            this.screenshotPicture.Name = "screenshotPicture";
            this.screenshotPicture.Properties.PictureAlignment = System.Drawing.ContentAlignment.TopLeft;
            this.screenshotPicture.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            this.screenshotPicture.Size = new System.Drawing.Size(542, 393);
            this.screenshotPicture.StyleController = this.layoutControl;
            this.screenshotPicture.TabIndex = 8;
            //
            // detailsMemo
            //
            this.detailsMemo.Location = new System.Drawing.Point(16, 38);
            this.detailsMemo.Name = "detailsMemo";
            this.detailsMemo.Properties.ReadOnly = true;
            this.detailsMemo.Properties.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.detailsMemo.Properties.WordWrap = false;
            this.detailsMemo.Size = new System.Drawing.Size(542, 393);
            this.detailsMemo.StyleController = this.layoutControl;
            this.detailsMemo.TabIndex = 7;
            //
            // emailInformationLabel
            //
            this.emailInformationLabel.Appearance.Options.UseTextOptions = true;
            this.emailInformationLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.emailInformationLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.emailInformationLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.emailInformationLabel.Location = new System.Drawing.Point(22, 351);
            this.emailInformationLabel.MinimumSize = new System.Drawing.Size(0, 7);
            this.emailInformationLabel.Name = "emailInformationLabel";
            this.emailInformationLabel.Size = new System.Drawing.Size(530, 29);
            this.emailInformationLabel.StyleController = this.layoutControl;
            this.emailInformationLabel.TabIndex = 10;
            this.emailInformationLabel.Text = "Email information";
            //
            // rootLayoutGroup
            //
            this.rootLayoutGroup.CustomizationFormText = "Root Layout Group";
            this.rootLayoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.tabbedGroup});
            this.rootLayoutGroup.Location = new System.Drawing.Point(0, 0);
            this.rootLayoutGroup.Name = "Root";
            this.rootLayoutGroup.Size = new System.Drawing.Size(576, 449);
            this.rootLayoutGroup.Spacing = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.rootLayoutGroup.Text = "Root Layout Group";
            this.rootLayoutGroup.TextVisible = false;
            //
            // tabbedGroup
            //
            this.tabbedGroup.CustomizationFormText = "Tabbed Group";
            this.tabbedGroup.Location = new System.Drawing.Point(0, 0);
            this.tabbedGroup.Name = "tabbedGroup";
            this.tabbedGroup.SelectedTabPage = this.generalLayoutTab;
            this.tabbedGroup.SelectedTabPageIndex = 0;
            this.tabbedGroup.Size = new System.Drawing.Size(574, 447);
            this.tabbedGroup.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.generalLayoutTab,
            this.detailsLayoutTab,
            this.screenshotLayoutTab});
            this.tabbedGroup.Text = "Tabbed Group";
            //
            // generalLayoutTab
            //
            this.generalLayoutTab.CustomizationFormText = "General";
            this.generalLayoutTab.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup1,
            this.layoutControlGroup2,
            this.layoutControlGroup3});
            this.generalLayoutTab.Location = new System.Drawing.Point(0, 0);
            this.generalLayoutTab.Name = "generalLayoutTab";
            this.generalLayoutTab.Size = new System.Drawing.Size(553, 404);
            this.generalLayoutTab.Text = "General";
            //
            // layoutControlGroup1
            //
            this.layoutControlGroup1.CustomizationFormText = "What can you do about it Group";
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.whatCanYouDoAboutItLayoutItem,
            this.emailLayoutControlGroup});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 190);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(553, 214);
            this.layoutControlGroup1.Text = "What can you do about it?";
            //
            // whatCanYouDoAboutItLayoutItem
            //
            this.whatCanYouDoAboutItLayoutItem.Control = this.whatToDoLabel;
            this.whatCanYouDoAboutItLayoutItem.CustomizationFormText = "What Can You Do About It Item";
            this.whatCanYouDoAboutItLayoutItem.Location = new System.Drawing.Point(0, 0);
            this.whatCanYouDoAboutItLayoutItem.Name = "whatCanYouDoAboutItLayoutItem";
            this.whatCanYouDoAboutItLayoutItem.Size = new System.Drawing.Size(547, 81);
            this.whatCanYouDoAboutItLayoutItem.Text = "whatCanYouDoAboutItLayoutItem";
            this.whatCanYouDoAboutItLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
            this.whatCanYouDoAboutItLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.whatCanYouDoAboutItLayoutItem.TextToControlDistance = 0;
            this.whatCanYouDoAboutItLayoutItem.TextVisible = false;
            //
            // emailLayoutControlGroup
            //
            this.emailLayoutControlGroup.CustomizationFormText = "Please email us this issue.";
            this.emailLayoutControlGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.fromEmailLayoutItem,
            this.sendEmailLayoutItem,
            this.includeScreenshotInEmailLayoutItem,
            this.emailInformationLayoutItem,
            this.layoutControlItem2});
            this.emailLayoutControlGroup.Location = new System.Drawing.Point(0, 81);
            this.emailLayoutControlGroup.Name = "emailLayoutControlGroup";
            this.emailLayoutControlGroup.Size = new System.Drawing.Size(547, 109);
            this.emailLayoutControlGroup.Text = "Please email us this issue.";
            //
            // fromEmailLayoutItem
            //
            this.fromEmailLayoutItem.Control = this.fromEmailTextEdit;
            this.fromEmailLayoutItem.CustomizationFormText = "From email address";
            this.fromEmailLayoutItem.Location = new System.Drawing.Point(248, 54);
            this.fromEmailLayoutItem.Name = "fromEmailLayoutItem";
            this.fromEmailLayoutItem.Size = new System.Drawing.Size(293, 31);
            this.fromEmailLayoutItem.Text = "From email";
            this.fromEmailLayoutItem.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.CustomSize;
            this.fromEmailLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
            this.fromEmailLayoutItem.TextSize = new System.Drawing.Size(51, 20);
            //
            // sendEmailLayoutItem
            //
            this.sendEmailLayoutItem.Control = this.sendEmailCheckBox;
            this.sendEmailLayoutItem.CustomizationFormText = "Send email Item";
            this.sendEmailLayoutItem.Location = new System.Drawing.Point(0, 54);
            this.sendEmailLayoutItem.Name = "sendEmailLayoutItem";
            this.sendEmailLayoutItem.Size = new System.Drawing.Size(85, 31);
            this.sendEmailLayoutItem.Text = "sendEmailLayoutItem";
            this.sendEmailLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
            this.sendEmailLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.sendEmailLayoutItem.TextToControlDistance = 0;
            this.sendEmailLayoutItem.TextVisible = false;
            //
            // includeScreenshotInEmailLayoutItem
            //
            this.includeScreenshotInEmailLayoutItem.Control = this.includeScreenshotInEmailCheckBox;
            this.includeScreenshotInEmailLayoutItem.CustomizationFormText = "Include Screenshot In Email";
            this.includeScreenshotInEmailLayoutItem.Location = new System.Drawing.Point(85, 54);
            this.includeScreenshotInEmailLayoutItem.Name = "includeScreenshotInEmailLayoutItem";
            this.includeScreenshotInEmailLayoutItem.Size = new System.Drawing.Size(163, 31);
            this.includeScreenshotInEmailLayoutItem.Text = "includeScreenshotInEmailLayoutItem";
            this.includeScreenshotInEmailLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
            this.includeScreenshotInEmailLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.includeScreenshotInEmailLayoutItem.TextToControlDistance = 0;
            this.includeScreenshotInEmailLayoutItem.TextVisible = false;
            //
            // emailInformationLayoutItem
            //
            this.emailInformationLayoutItem.Control = this.emailInformationLabel;
            this.emailInformationLayoutItem.CustomizationFormText = "Email Information";
            this.emailInformationLayoutItem.FillControlToClientArea = false;
            this.emailInformationLayoutItem.Location = new System.Drawing.Point(0, 0);
            this.emailInformationLayoutItem.MinSize = new System.Drawing.Size(31, 40);
            this.emailInformationLayoutItem.Name = "emailInformationLayoutItem";
            this.emailInformationLayoutItem.Size = new System.Drawing.Size(541, 40);
            this.emailInformationLayoutItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emailInformationLayoutItem.Text = "Email Information";
            this.emailInformationLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
            this.emailInformationLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.emailInformationLayoutItem.TextToControlDistance = 0;
            this.emailInformationLayoutItem.TextVisible = false;
            //
            // layoutControlGroup2
            //
            this.layoutControlGroup2.CustomizationFormText = "How does this affect you Group";
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.howDoesThisAffectYouLayoutItem});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 85);
            this.layoutControlGroup2.Name = "layoutControlGroup2";
            this.layoutControlGroup2.Size = new System.Drawing.Size(553, 105);
            this.layoutControlGroup2.Text = "How does this affect you?";
            //
            // howDoesThisAffectYouLayoutItem
            //
            this.howDoesThisAffectYouLayoutItem.Control = this.howAffectedLabel;
            this.howDoesThisAffectYouLayoutItem.CustomizationFormText = "How Does This Affect You Item";
            this.howDoesThisAffectYouLayoutItem.Location = new System.Drawing.Point(0, 0);
            this.howDoesThisAffectYouLayoutItem.Name = "howDoesThisAffectYouLayoutItem";
            this.howDoesThisAffectYouLayoutItem.Size = new System.Drawing.Size(547, 81);
            this.howDoesThisAffectYouLayoutItem.Text = "howDoesThisAffectYouLayoutItem";
            this.howDoesThisAffectYouLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
            this.howDoesThisAffectYouLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.howDoesThisAffectYouLayoutItem.TextToControlDistance = 0;
            this.howDoesThisAffectYouLayoutItem.TextVisible = false;
            //
            // layoutControlGroup3
            //
            this.layoutControlGroup3.CustomizationFormText = "What Happened Group";
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.whatHappenedLayoutItem});
            this.layoutControlGroup3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            this.layoutControlGroup3.Size = new System.Drawing.Size(553, 85);
            this.layoutControlGroup3.Text = "What happened?";
            //
            // whatHappenedLayoutItem
            //
            this.whatHappenedLayoutItem.Control = this.whatHappenedLabel;
            this.whatHappenedLayoutItem.CustomizationFormText = "What Happened Item";
            this.whatHappenedLayoutItem.Location = new System.Drawing.Point(0, 0);
            this.whatHappenedLayoutItem.Name = "whatHappenedLayoutItem";
            this.whatHappenedLayoutItem.Size = new System.Drawing.Size(547, 61);
            this.whatHappenedLayoutItem.Text = "whatHappenedLayoutItem";
            this.whatHappenedLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
            this.whatHappenedLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.whatHappenedLayoutItem.TextToControlDistance = 0;
            this.whatHappenedLayoutItem.TextVisible = false;
            //
            // detailsLayoutTab
            //
            this.detailsLayoutTab.CustomizationFormText = "Details";
            this.detailsLayoutTab.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.detailsLayoutItem});
            this.detailsLayoutTab.Location = new System.Drawing.Point(0, 0);
            this.detailsLayoutTab.Name = "detailsLayoutTab";
            this.detailsLayoutTab.Size = new System.Drawing.Size(553, 404);
            this.detailsLayoutTab.Text = "Details";
            //
            // detailsLayoutItem
            //
            this.detailsLayoutItem.Control = this.detailsMemo;
            this.detailsLayoutItem.CustomizationFormText = "Details";
            this.detailsLayoutItem.Location = new System.Drawing.Point(0, 0);
            this.detailsLayoutItem.Name = "detailsLayoutItem";
            this.detailsLayoutItem.Size = new System.Drawing.Size(553, 404);
            this.detailsLayoutItem.Text = "Details";
            this.detailsLayoutItem.TextLocation = DevExpress.Utils.Locations.Left;
            this.detailsLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.detailsLayoutItem.TextToControlDistance = 0;
            this.detailsLayoutItem.TextVisible = false;
            //
            // screenshotLayoutTab
            //
            this.screenshotLayoutTab.CustomizationFormText = "Screenshot";
            this.screenshotLayoutTab.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1});
            this.screenshotLayoutTab.Location = new System.Drawing.Point(0, 0);
            this.screenshotLayoutTab.Name = "screenshotLayoutTab";
            this.screenshotLayoutTab.Size = new System.Drawing.Size(553, 404);
            this.screenshotLayoutTab.Text = "Screenshot";
            //
            // layoutControlItem1
            //
            this.layoutControlItem1.Control = this.screenshotPicture;
            this.layoutControlItem1.CustomizationFormText = "Screenshot";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(553, 404);
            this.layoutControlItem1.Text = "Screenshot";
            this.layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            //
            // dxValidationProvider
            //
            this.dxValidationProvider.ValidationMode = DevExpress.XtraEditors.DXErrorProvider.ValidationMode.Manual;
            //
            // labelControl1
            //
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl1.LineVisible = true;
            this.labelControl1.Location = new System.Drawing.Point(22, 386);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(530, 13);
            this.labelControl1.StyleController = this.layoutControl;
            this.labelControl1.TabIndex = 15;
            //
            // layoutControlItem2
            //
            this.layoutControlItem2.Control = this.labelControl1;
            this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 40);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Padding = new DevExpress.XtraLayout.Utils.Padding(5, 5, 0, 0);
            this.layoutControlItem2.Size = new System.Drawing.Size(541, 14);
            this.layoutControlItem2.Text = "layoutControlItem2";
            this.layoutControlItem2.TextLocation = DevExpress.Utils.Locations.Left;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextToControlDistance = 0;
            this.layoutControlItem2.TextVisible = false;
            //
            // DxThreadExceptionUserControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControl);
            this.Name = "DxThreadExceptionUserControl";
            this.Size = new System.Drawing.Size(576, 449);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.includeScreenshotInEmailCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fromEmailTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sendEmailCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenshotPicture.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailsMemo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rootLayoutGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.generalLayoutTab)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.whatCanYouDoAboutItLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailLayoutControlGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fromEmailLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sendEmailLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.includeScreenshotInEmailLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailInformationLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.howDoesThisAffectYouLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.whatHappenedLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailsLayoutTab)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailsLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.screenshotLayoutTab)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxValidationProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
