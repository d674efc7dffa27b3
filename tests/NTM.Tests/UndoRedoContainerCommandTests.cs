using System.Collections.Generic;
using ValteMex.NTM.Client.UndoRedo;
using Xunit;

namespace NTM.Tests
{
    public class UndoRedoContainerCommandTests
    {
        private sealed class RecordingCommand : IUndoRedoCommand
        {
            private readonly string _name;
            private readonly List<string> _log;

            public RecordingCommand(string name, List<string> log)
            {
                _name = name;
                _log = log;
            }

            public string CommandName => _name;

            public void Undo() => _log.Add("undo " + _name);

            public void Redo() => _log.Add("redo " + _name);
        }

        /// <summary>
        /// Undo takes the children back last first; the redo that follows replays them in the
        /// order they were made, so a later edit comes after the one it builds on.
        /// </summary>
        [Fact]
        public void RedoAfterUndoReplaysChildrenInTheirOrder()
        {
            var log = new List<string>();
            var container = new UndoRedoContainerCommand();
            container.AddCommand(new RecordingCommand("add node", log));
            container.AddCommand(new RecordingCommand("move node", log));

            container.Undo();
            container.Redo();

            Assert.Equal(new[] { "undo move node", "undo add node", "redo add node", "redo move node" }, log);
        }
    }
}
