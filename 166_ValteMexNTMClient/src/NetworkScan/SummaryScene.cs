/*
 * Builds the wizard's summary page inside the tlpSummary table from the summary controls of each
 * scene. BuildSummary first resets the table to as many auto-size columns as the widest scene
 * needs. It then adds, for each scene, one blank row followed by that scene's control rows. Spans
 * come from each control's Tag, and shorter rows are padded so every row covers the full column
 * count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NetworkScan.Controls;
using ValteMex.NTM.Client.Properties;
using ValteMex.NTM.MapModel.DiscoveryNetwork;

namespace ValteMex.NTM.Client.NetworkScan
{
    internal partial class SummaryScene : BaseScene
    {
        internal SummaryScene()
        {
            InitializeComponent();
            InitializeSummaryScene();
        }

        private void InitializeSummaryScene()
        {
            SceneTitle = Resources.LSGUICODE_SR0_1;
            StepName = "summaryLab";
            HeaderTittle = Resources.LSGUICODE_SR0_2;
            HeaderText = Resources.LSGUICODE_SR0_3;

            // Order 6 sets where this scene ranks among the wizard's steps.
            Order = 6;

            TipsTitlelabel1.Text = Resources.LSGUICODE_SR0_37;
            // This text is looked up by key through ResourceManager.GetString, which returns null
            // if the key is missing, leaving the label empty.
            Tip1label2.Text = Resources.ResourceManager.GetString("LSGUICODE_SR0_38");
            Tip2label3.Text = Resources.LSGUICODE_SR0_39;
        }

        private void AddEmptyRowToSummary()
        {
            // Adds one empty label per column, so the table's left-to-right flow gets a full blank
            // separator row.
            for (int i = 0; i < tlpSummary.ColumnCount; i++)
            {
                tlpSummary.Controls.Add(SummaryHelper.GetSimpleLabel(string.Empty, SummaryHelper.GetDefaultPadding()));
            }
        }

        /// <summary>
        /// Builds summary from the provided data.
        /// Layout in tlpSummary is based on tags in returned controls in form {$"{rowSpan};{colSpan}"} and columnCount of the result
        /// if columnCount of particular collection of controls is lower than maximal columnCount of whole summary control is filled with empty space
        /// </summary>
        public void BuildSummary(IEnumerable<ISummarySupportable> scenes, DiscoverySettingsWizardAdapter data)
        {
            // Max throws InvalidOperationException when scenes is empty, so at least one scene is
            // required. The scenes sequence is enumerated here and again in the loop.
            ClearSummary(scenes.Max(x => x.ColumnCount));

            foreach (var scene in scenes)
            {
                AddEmptyRowToSummary();

                var controlsToAdd = scene.GetSummaryControls(data);
                if (controlsToAdd.Any())
                {
                    // RowCount grows by the number of control arrays, one table row per array.
                    tlpSummary.RowCount += controlsToAdd.Count;
                    foreach (var controlArray in controlsToAdd)
                    {
                        foreach (var c in controlArray)
                        {
                            tlpSummary.Controls.Add(c);

                            if (c.Tag == null)
                                continue;

                            // The Tag must read "rowSpan;colSpan". For example, "1;3" gives row
                            // span 1 and column span 3. Text without a semicolon throws
                            // IndexOutOfRangeException, and a non-numeric part makes int.Parse
                            // throw FormatException.
                            var span = c.Tag.ToString().Split(new[] { ';' });
                            // Max with 1 lifts a zero or negative span to 1.
                            tlpSummary.SetRowSpan(c, System.Math.Max(int.Parse(span[0]), 1));
                            tlpSummary.SetColumnSpan(c, System.Math.Max(int.Parse(span[1]), 1));
                        }

                        //to eliminate misalignment from using autosize columns I fill remaining space with empty labels
                        if (tlpSummary.ColumnCount > scene.ColumnCount)
                        {
                            // For example, with 4 table columns and a scene of 2, one blank label
                            // spanning 2 columns finishes the row. This assumes each array fills
                            // exactly scene.ColumnCount cells.
                            Label addLabel = SummaryHelper.GetSimpleLabel(string.Empty, SummaryHelper.GetDefaultPadding());
                            tlpSummary.Controls.Add(addLabel);
                            tlpSummary.SetColumnSpan(addLabel, tlpSummary.ColumnCount - scene.ColumnCount);
                        }
                    }
                }
            }
        }

        private void ClearSummary(int columnCount)
        {
            // Controls.Clear removes the previous summary's controls, so each call rebuilds the
            // table from nothing.
            tlpSummary.Controls.Clear();

            tlpSummary.ColumnCount = columnCount;
            tlpSummary.RowStyles.Clear();
            tlpSummary.ColumnStyles.Clear();
            tlpSummary.RowCount = 1;

            for (int i = 0; i < tlpSummary.ColumnCount; i++)
            {
                // Every column is auto-sized, which is why the padding labels in BuildSummary are
                // needed to keep rows aligned.
                tlpSummary.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            }
        }
    }
}
