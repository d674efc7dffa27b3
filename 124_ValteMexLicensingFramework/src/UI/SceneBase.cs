/*
 * Base UserControl for wizard pages. The constructor lays out a 420×335 control with the window
 * background. Derived pages override the empty InitializeScene, GetState and CloseScene hooks,
 * call RaiseStateChanged when their input changes, and supply the following page, typed by T, from
 * GetNextScene.
 */
using System;
using System.Windows.Forms;

namespace ValteMex.Licensing.Framework.UI
{
    public abstract class SceneBase<T> : UserControl
        where T : UserControl
    {
        private System.ComponentModel.IContainer components;

        public event EventHandler<SceneStateChangeEventArgs> StateChanged;

        /// <summary>
        /// Static, so every scene type reads its strings from the same framework resource manager.
        /// </summary>
        public static System.Resources.ResourceManager SceneResourceManager
        {
            get
            {
                return ValteMex.Licensing.Framework.Properties.Resources.ResourceManager;
            }
        }

        protected SceneBase()
        {
            InitializeComponent();
        }

        public virtual void CloseScene()
        {
        }

        public virtual void InitializeScene()
        {
        }

        /// <summary>
        /// Empty by default; a derived scene can attach it to its controls' change events.
        /// </summary>
        protected virtual void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
        }

        protected void RaiseStateChanged(SceneStateChangeEventArgs args)
        {
            // Checking for subscribers avoids a NullReferenceException when no handler is
            // attached.
            if (StateChanged != null)
            {
                StateChanged(this, args);
            }
        }

        public virtual void GetState()
        {
        }

        public abstract T GetNextScene();

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
