/*
 * Shows a small launcher window that, once displayed, either relaunches itself from a temporary
 * directory or starts the setup program named in its own startup header. A run without /tmp from a
 * non-fixed drive installs the runtime and copies this assembly and the StdSetupUtils assembly,
 * with any .pdb files, to a temporary directory. It then starts that copy with /tmp, the runtime
 * version and the original drive, and hides itself. Other runs go to LoadDriver, which reads the
 * header and hands the resolved path to StdSetupStarter. Each path sets can_close, which the
 * one-second timer polls before closing the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using DreamShield.Windows.Themes;
using DreamShield.Windows.Themes.Forms;
using DreamShield.IO.Utils;

namespace StdSetup
{
    public class MainForm : SForm
    {
        /// <summary>
        /// Command-line arguments from Main; args[0] == "/tmp" marks the relaunched temporary copy,
        /// whose args[2] carries the drive of the original location.
        /// </summary>
        private string[] args;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Timer timer;
        private System.ComponentModel.IContainer components = null;

        public Label ProgressionLb;
        public MainForm(string[] args)
        {
            this.args = args;

            InitializeComponent();

            this.Text = "DreamShield Setup Launcher";
        }

        private void ClientPanel_Paint(object sender, PaintEventArgs e)
        {
            CommonThemeManager.DrawCompleteToolBar(sender, e);
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // The pause and the message pump let the form paint before the blocking work below
            // runs on the UI thread.
            System.Threading.Thread.Sleep(200);

            Application.DoEvents();

            if (args.Length == 0 || args[0] != "/tmp")
            {
                string dir = Path.GetDirectoryName(GetType().Assembly.Location);

                DirectoryInfo dinfo = new DirectoryInfo(dir);

                // DriveInfo is built from the drive letter of the assembly's root, e.g. "E" for
                // E:\Setup.
                DriveInfo drive = new DriveInfo(dinfo.Root.Name[0].ToString());

                // Removable, CD-ROM, network and other non-fixed drives force the relaunch from a
                // temporary copy; fixed drives fall through to LoadDriver.
                if (drive.DriveType != DriveType.Fixed)
                {
                    ProgressionLb.Text = "Copie des fichiers d'installation";

                    Application.DoEvents();
                    
                    DreamShield.Deployment.Installers.PackageInstallerProvider.InstallDreamShieldRuntime();

                    Version version = DreamShield.Deployment.Installers.PackageInstallerProvider.GetDreamShieldVersion();

                    string temp_dir = DreamShield.Data.IO.TemporaryStream.CreateTemporaryDirectory("StdSetupLauncher");

                    if (!Directory.Exists(temp_dir))
                        Directory.CreateDirectory(temp_dir);

                    LauncherCopy(typeof(MainForm), temp_dir);

                    LauncherCopy(typeof(StdSetupUtils.StdSetupHeader), temp_dir);


                    System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo();

                    si.FileName = Path.Combine(temp_dir, Path.GetFileName(System.Reflection.Assembly.GetExecutingAssembly().Location));
                    // Passes /tmp, the runtime version and the first two characters of the
                    // original directory, e.g. "E:" for E:\Setup; Program.Main loads the runtime
                    // only when it receives exactly these three arguments.
                    si.Arguments = String.Format("/tmp \"{0}\" \"{1}\"", version.ToString(), Path.GetDirectoryName(this.GetType().Assembly.Location).Substring(0, 2));


                    System.Diagnostics.Process.Start(si);

                    Hide();

                    // The timer closes this first instance once the copy has started; no deletion
                    // is scheduled because args[0] is not /tmp here.
                    can_close = true;

                    return;
                }
            }


            try
            {
                // Only the three-argument /tmp form uses the passed drive; every other run uses
                // the executable's own directory.
                if (args.Length == 3 && args[0] == "/tmp")
                    LoadDriver(args[2]);
                else
                    LoadDriver(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath));
            }
            catch (Exception except)
            {
                MessageBox.Show(except.ToString());
            }
            finally
            {
                can_close = true;
            } 
            
        }

        private void LauncherCopy(Type type, string dir)
        {
            CopyFile(type.Assembly.Location, dir);

            if (File.Exists(Path.ChangeExtension(type.Assembly.Location, ".pdb")))
                CopyFile(Path.ChangeExtension(type.Assembly.Location, ".pdb"), dir);
        }

        private void CopyFile(string p, string dir)
        {
            // Overwrites any existing copy, then resets its attributes to Normal so a read-only
            // file, such as one copied from a CD, does not stay read-only in the temporary
            // directory.
            File.Copy(p, Path.Combine(dir, Path.GetFileName(p)), true);

            FileInfo info = new FileInfo(Path.Combine(dir, Path.GetFileName(p)));

            info.Attributes = FileAttributes.Normal;
        }

        private void LoadDriver(string start_dir)
        {
            string app_path, app_name;

            app_path = Application.ExecutablePath;

            try
            {
                // Replaces app_path, which starts as this executable's path, with the setup path
                // read from the header and fills app_name; invalid header data is reported and the
                // method stops.
                StdSetupUtils.StdSetupHeader.GetPEStartupHeader(app_path, out app_path, out app_name);
            }
            catch (InvalidDataException)
            {
                MessageBox.Show("Données de démarrage de l'installation invalides", "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                can_close = true;
                return;
            }

            // The header path is taken relative to start_dir; if the resulting file is missing, an
            // error names both the application and the path.
            string app = Path.Combine(start_dir, app_path);

            if (!File.Exists(app))
            {
                System.Windows.Forms.MessageBox.Show(
    String.Format("Impossible de démarrer l'installation de {0}\nLe fichier {1} est introuvable", 
                    app_name, Path.Combine(start_dir, app_path)), "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            StdSetupUtils.StdSetupStarter.StartSetup(this, app, app_name);
        }

        /// <summary>
        /// Set by the Shown handler and by LoadDriver's error path, then read and cleared by
        /// timer_Tick so Close runs once per set.
        /// </summary>
        private bool can_close = false;

        private void timer_Tick(object sender, EventArgs e)
        {
            if (can_close)
            {
                can_close = false;

                // In /tmp mode both assemblies, their .pdb paths and the temporary directory are
                // passed to DeletionUtils.CreateDeletionProcess before the form closes.
                if (args.Length > 0 && args[0] == "/tmp")
                {
                    /*
                     * self delete dans temporaire
                     */

                    string[] asmp = new string[] { 
                        typeof(StdSetupUtils.StdSetupHeader).Assembly.Location,
                        this.GetType().Assembly.Location,
                        Path.ChangeExtension(typeof(StdSetupUtils.StdSetupHeader).Assembly.Location, ".pdb"),
                        Path.ChangeExtension(this.GetType().Assembly.Location, ".pdb")
                    };

                    string[] path = new string[] {
                        Path.GetDirectoryName(this.GetType().Assembly.Location)
                    };

                    DeletionUtils.CreateDeletionProcess(asmp, path);
                }

                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ProgressionLb = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.ClientPanel.SuspendLayout();
            this.TitleBar.SuspendLayout();
            this.LayoutMainPanel.SuspendLayout();
            this.ControlBoxPanel.SuspendLayout();
            this.ControlBoxDelimiter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FormIconBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // ClientPanel
            // 
            this.ClientPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ClientPanel.Controls.Add(this.ProgressionLb);
            this.ClientPanel.Controls.Add(this.label1);
            this.ClientPanel.Controls.Add(this.pictureBox1);
            this.ClientPanel.Size = new System.Drawing.Size(310, 79);
            this.ClientPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.ClientPanel_Paint);
            // 
            // TitleBar
            // 
            this.TitleBar.Size = new System.Drawing.Size(310, 20);
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.Size = new System.Drawing.Size(310, 20);
            this.CaptionLabel.Text = "MainForm";
            // 
            // CloseBtn
            // 
            this.CloseBtn.FlatAppearance.BorderSize = 0;
            this.CloseBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.CornflowerBlue;
            this.CloseBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSteelBlue;
            this.CloseBtn.Visible = false;
            // 
            // LayoutMainPanel
            // 
            this.LayoutMainPanel.Size = new System.Drawing.Size(310, 80);
            // 
            // MinimizeBtn
            // 
            this.MinimizeBtn.FlatAppearance.BorderSize = 0;
            this.MinimizeBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.CornflowerBlue;
            // 
            // MaximizeBtn
            // 
            this.MaximizeBtn.FlatAppearance.BorderSize = 0;
            this.MaximizeBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.CornflowerBlue;
            this.MaximizeBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightSteelBlue;
            // 
            // ControlBoxDelimiter
            // 
            this.ControlBoxDelimiter.Location = new System.Drawing.Point(204, 0);
            this.ControlBoxDelimiter.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = StdSetup.Properties.Resources.LogoByRalreLia;
            this.pictureBox1.Location = new System.Drawing.Point(9, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(66, 64);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(81, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(224, 28);
            this.label1.TabIndex = 1;
            this.label1.Text = "Chargement de l\'environnement d\'exécution";
            // 
            // ProgressionLb
            // 
            this.ProgressionLb.ForeColor = System.Drawing.Color.White;
            this.ProgressionLb.Location = new System.Drawing.Point(84, 55);
            this.ProgressionLb.Name = "ProgressionLb";
            this.ProgressionLb.Size = new System.Drawing.Size(221, 13);
            this.ProgressionLb.TabIndex = 2;
            this.ProgressionLb.Text = "Veuillez patienter ...";
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(314, 104);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MainForm";
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.ClientPanel.ResumeLayout(false);
            this.TitleBar.ResumeLayout(false);
            this.LayoutMainPanel.ResumeLayout(false);
            this.ControlBoxPanel.ResumeLayout(false);
            this.ControlBoxDelimiter.ResumeLayout(false);
            this.ControlBoxDelimiter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.FormIconBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
