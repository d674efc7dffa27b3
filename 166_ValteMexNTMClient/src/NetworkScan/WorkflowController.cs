/*
 * Holds the ordered scenes of a network scan setup workflow and a cursor that marks the scene in
 * view. InitScenes must run first: it builds the seven scenes and places the cursor before the
 * first one. GetNextScene and GetPreviousScene move the cursor one step, throw when it leaves the
 * list, and return the scene they land on. SetCurrentScene jumps the cursor directly, and every
 * move recomputes the first and last flags. PreviousScene and NextScene look at a neighbour
 * without moving the cursor.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.NTM.Client.NetworkScan
{
    internal class WorkflowController
    {
        #region private fields

        private const string IndexOutOfRangeString = "Current index of scenes was out of range. Must be non-negative and less than the size of the collection";

        private int currentIndex;

        #endregion

        #region internal properties

        internal IList<BaseScene> Scenes { get; private set; }

        internal bool IsCurrentFirst { get; private set; }

        internal bool IsCurrentLast { get; private set; }

        #endregion

        #region internal methods

        internal void InitScenes()
        {
            Scenes = new List<BaseScene>
                         {
                             new CredentialsScene(new SnmpCredentialsController(), new SnmpUiSettingsProvider()),
                             new CredentialsScene(new UserNameCredentialsController(false), new WmiUiSettingsProvider()),
                             new CredentialsScene(new UserNameCredentialsController(true), new VimUiSettingsProvider()),
                             new NetworkSelectionScene(),
                             new DiscoverySettingsScene(),
                             new SchedulingScene(),
                             new SummaryScene()
                         };

            // Index -1 means no scene is shown yet, so the first GetNextScene call lands on index
            // 0.
            currentIndex = -1;
            IsCurrentFirst = true;
            IsCurrentLast = false;
        }

        internal BaseScene GetNextScene()
        {
            currentIndex++;
            // With seven scenes, stepping forward from index 6 gives 7, which is past the end and
            // throws.
            if (currentIndex > Scenes.Count - 1)
            {
                throw new IndexOutOfRangeException(IndexOutOfRangeString);
            }

            IsCurrentFirst = currentIndex == 0;
            IsCurrentLast = currentIndex == Scenes.Count - 1;
            return Scenes[currentIndex];
        }

        internal BaseScene GetPreviousScene()
        {
            currentIndex--;
            // Stepping back from index 0 gives -1 and throws, because the first scene has nothing
            // before it.
            if (currentIndex < 0)
            {
                throw new IndexOutOfRangeException(IndexOutOfRangeString);
            }

            IsCurrentFirst = currentIndex == 0;
            IsCurrentLast = currentIndex == Scenes.Count - 1;
            return Scenes[currentIndex];
        }

        /// <summary>
        /// Only moves the cursor and recomputes both flags; callers fetch the scene afterwards
        /// through GetCurrentScene.
        /// </summary>
        internal void SetCurrentScene(int index)
        {
            currentIndex = index;
            IsCurrentFirst = currentIndex == 0;
            IsCurrentLast = currentIndex == Scenes.Count - 1;
        }

        internal BaseScene PreviousScene
        {
            get
            {
                BaseScene result = null;
                var i = currentIndex - 1;
                // Returns null instead of throwing at the start, so at index 0 this getter gives
                // null.
                if (i > -1)
                {
                    result = Scenes[i];
                }

                return result;
            }
        }

        internal BaseScene NextScene
        {
            get
            {
                BaseScene result = null;
                var i = currentIndex + 1;
                // At the last index, 6 of 7, the neighbour would be 7, so this getter returns
                // null.
                if (i < Scenes.Count)
                {
                    result = Scenes[i];
                }

                return result;
            }
        }

        internal BaseScene GetCurrentScene()
        {
            // Before the first GetNextScene call the cursor is still -1, so this indexer throws.
            return Scenes[currentIndex];
        }

        #endregion
    }
}
