using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Windows.Forms;

using ValteMex.Licensing.Framework.Properties;

namespace ValteMex.Licensing.Framework.UI
{
    /// <summary>
    /// Base class for all scenes.
    /// </summary>
    public partial class SceneBase : UserControl
    {
        /// <summary>
        /// Parameters for license activation.
        /// </summary>
        protected ActivationParameters activationParameters;

        /// <summary>
        /// Gets <see cref="ResourceManager"/> for retrieving localized error messages.
        /// </summary>
        public static ResourceManager SceneResourceManager
        {
            [DebuggerStepThrough]
            get { return Resources.ResourceManager; }
        }

        /// <summary>
        /// Gets user parameters for license activation.
        /// </summary>
        public ActivationUserParameters ActivationUserParams { get; set; }
        
        /// <summary>
        /// Initializes scene's state.
        /// </summary>
        public SceneBase()
        {
            // Chained by the other constructor, so the designer layout is always built before
            // activationParameters is assigned.
            InitializeComponent();
        }

        /// <exception cref="System.ArgumentNullException"> 
        /// <paramref name="activationParameters"/> is <see langword="null"/>.
        /// </exception>
        public SceneBase(ActivationParameters activationParameters) : this()
        {
            if (activationParameters == null)
            {
                throw new ArgumentNullException("activationParameters");
            }
            // In this class activationParameters is set only here; a scene made through the
            // parameterless constructor keeps it null.
            this.activationParameters = activationParameters;
        }

        /// <summary>
        /// Sets values from controls to an object state. This method is used for user changes retrieval.
        /// </summary>
        public virtual void GetState()
        {
            // Derived scenes must override this to copy control values into their state; the base
            // version always throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns scene for given situation.
        /// </summary>
        /// <exception cref="NotImplementedException">Thrown when getting new scene isn't supported.</exception>
        /// <returns>New instance of derived scene.</returns>
        public virtual SceneBase GetNextScene()
        {
            // Each derived scene decides which scene follows it, so calling the base version
            // always throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Closes scene. Do all necessary things on scene's closing.
        /// </summary>
        public virtual void CloseScene()
        { }

        /// <summary>
        /// Initializes scene. Do all necessary things on scene's initialization.
        /// </summary>
        /// <exception cref="NotImplementedException">Thrown when scene initialization isn't supported.</exception>
        public virtual void InitializeScene()
        {
            // Must be overridden before a scene is shown; the base version always throws.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Handles notification about occured change of contol within the scene.
        /// </summary>
        /// <exception cref="NotImplementedException">Thrown when handling of control changes isn't supported.</exception>
        protected virtual void SceneControlChangedEventHandler(object sender, EventArgs e)
        {
            // A control wired to this handler throws on its first change unless the derived scene
            // overrides it.
            throw new NotImplementedException();
        }

        public event EventHandler<SceneStateChangeEventArgs> StateChanged;

        /// <summary>
        /// Invoke the StateChanged event; called whenever the scene state changes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate", Justification = "Reviewed.")]
        protected void RaiseStateChanged(SceneStateChangeEventArgs args)
        {
            if (StateChanged != null)
            {
                // Handlers run synchronously, and any exception they throw reaches the caller of
                // RaiseStateChanged.
                StateChanged(this, args);
            }
        }
    }
}
