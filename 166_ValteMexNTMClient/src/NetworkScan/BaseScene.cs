using System.Windows.Forms;
using ValteMex.NTM.MapModel.Interface;

namespace ValteMex.NTM.Client.NetworkScan
{
    /// <summary>
    /// Base scene
    /// </summary>
    internal partial class BaseScene : UserControl
    {
        /// <summary>
        /// Step name
        /// </summary>
        internal string StepName { get; set; }

        /// <summary>
        /// Scene title
        /// </summary>
        internal string SceneTitle { get; set; }

        /// <summary>
        /// Scene Order
        /// </summary>
        internal int Order { get; set; }

        /// <summary>
        /// Scene header tittle
        /// </summary>
        internal string HeaderTittle { get; set; }

        /// <summary>
        /// Scene header text
        /// </summary>
        internal string HeaderText { get; set; }

        /// <summary>
        /// Scene has valid data?
        /// </summary>
        internal virtual bool IsValid => true;

        /// <summary>
        /// Gets or sets additional text used for the header-gradient
        /// </summary>
        public string AdditionalHeaderGradientText { get; set; }

        /// <summary>
        /// BaseScene constructor
        /// </summary>
        internal BaseScene()
        {
            // Sets the auto-sized 550×350 base layout that derived scenes build on.
            InitializeComponent();
        }

        /// <summary>
        /// InitScene
        /// </summary>
        /// <param name="data"></param>
        public virtual void InitScene(IInitDataForScene data)
        {

        }

        /// <summary>
        /// FillData
        /// </summary>
        /// <param name="dataToModify"></param>
        /// <returns></returns>
        public virtual IDataToModify FillData(IDataToModify dataToModify)
        {
            // The default returns the input unchanged, so scenes with no data of their own pass it
            // along. IsValid likewise defaults to true.
            return dataToModify;
        }
    }
}
