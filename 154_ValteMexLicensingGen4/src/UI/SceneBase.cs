using System;
using ValteMex.Licensing.Gen4.UI.Properties;

namespace ValteMex.Licensing.Gen4.UI
{
    /// <summary>
    /// Base for wizard pages. T is the type GetNextScene returns, and pages report navigation
    /// changes to the host through StateChanged.
    /// </summary>
    internal abstract class SceneBase<T> : System.Windows.Forms.UserControl where T : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// This is shared by every T and always returns this assembly's Resources manager.
        /// </summary>
        public static System.Resources.ResourceManager SceneResourceManager => Resources.ResourceManager;

        public event EventHandler<SceneStateChangeEventArgs> StateChanged;

        /// <summary>
        /// Default constructor required by the GUI Designer.
        /// </summary>
        protected SceneBase()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the page to show after this one.
        /// </summary>
        public abstract T GetNextScene();

        /// <summary>
        /// The empty virtual members are optional hooks that subclasses override as needed.
        /// </summary>
        public virtual void CloseScene()
        {
        }

        public virtual void InitializeScene()
        {
        }

        protected virtual void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Subclasses call this to report changes, because the event can only be raised from inside
        /// the class.
        /// </summary>
        protected void RaiseStateChanged(SceneStateChangeEventArgs args)
        {
            this.StateChanged?.Invoke(this, args);
        }

        public virtual void GetState()
        {
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SceneBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "SceneBase";
            this.Size = new System.Drawing.Size(420, 335);
            this.ResumeLayout(false);

        }
    }
}
