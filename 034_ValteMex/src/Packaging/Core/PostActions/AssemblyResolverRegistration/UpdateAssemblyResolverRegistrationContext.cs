/*
 * Holds the settings for an assembly resolver registration update. The constructor is internal, so
 * outside code obtains a context through CreateDefault. CreateDefault accepts the state file path,
 * the committed and prepared task directories, the variables and an executor, and returns a new
 * context.
 */
namespace ValteMex.Packaging.Core.PostActions.AssemblyResolverRegistration
{
    using System.Collections.Generic;
    using ValteMex.Packaging.Contract;
    using ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration;

    public sealed class UpdateAssemblyResolverRegistrationContext
    {
        public static UpdateAssemblyResolverRegistrationContext CreateDefault(
            string currentStateFilePath,
            string committedTasksPath,
            string preparedTasksPath,
            IDictionary<string, string> variables,
            IAssemblyResolverRegistrationExecutor assemblyResolverRegistrationExecutor)
        {
            return new UpdateAssemblyResolverRegistrationContext();
        }

        /// <summary>
        /// Internal, so code outside this assembly has to go through CreateDefault.
        /// </summary>
        internal UpdateAssemblyResolverRegistrationContext()
        {
        }
    }
}
